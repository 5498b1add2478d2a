namespace RalteNia.PhotoTouch.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO.IsolatedStorage;
    using System.Threading;
    using Microsoft.Phone.Shell;
    using RalteNia.PhotoLibrary.Color;
    using RalteNia.PhotoLibrary.Transformation;
    using RalteNia.PhotoLibrary.Transformation.ColorSpace;
    using RalteNia.PhotoLibrary.Transformation.Histogram;
    using RalteNia.PhotoLibrary.Transformation.Noise;
    using RalteNia.PhotoLibrary.Transformation.Saturation;
    using RalteNia.PhotoLibrary.Transformation.Trial;
    using RalteNia.PhotoTouch.Model.State;
    using RalteNia.PhotoTouch.Model.Trial;
    using RalteNia.PhotoTouch.Text;
    using RalteNia.SilverlightExtensions.Serialization;
    using RalteNia.PhotoLibrary.Frame;

    public class ProcessingManager
    {
        #region State keys

        /// <summary>
        /// These strings are the keys in the State dictionary and the application settings;
        /// changing one loses state saved under the old key.
        /// </summary>
        private const string StateKeyProcessingState = "ProcessingState";

        private const string StateKeyConfigurationState = "ConfigurationState";

        private const string StateKeyCurrentUICultureName = "StateKeyCurrentUICultureName";

        #endregion

        /// <summary>
        /// Loading stops while this many decoded pictures wait for processing, which bounds how
        /// many full bitmaps are held at once.
        /// </summary>
        private const int MaxImagesInAutomaticQueue = 2;

        /// <summary>
        /// Counts pictures from the start of ImageProcessingThread_DoWork to its completion;
        /// changed under lock(this) from both threads.
        /// </summary>
        private int processingCount;

        #region Events

        public event EventHandler NotEnoughMemory;

        public event EventHandler ProcessingDone;

        public event EventHandler ProcessingCanceled;

        public event EventHandler ScreenLock;

        public event EventHandler ScreenUnlocked;

        #endregion

        #region Stored State

        public ProcessingState ProcessingState { get; private set; }

        public ConfigurationState ConfigurationState { get; private set; }

        #endregion

        #region Services

        private PictureFileManager ImageFileManager { get; set; }

        private LocalizableStringsProvider LocalizableStringsProvider { get; set; }

        private TrialManager TrialManager { get; set; }

        private IsolatedStorageFile Storage { get; set; }

        #endregion

        #region UI Culture

        public string CurrentUICultureName
        {
            get
            {
                return Thread.CurrentThread.CurrentUICulture.Name;
            }

            set
            {
                // Strings are refreshed only when the culture changes. value must be a name
                // CultureInfo accepts, and only the calling thread's culture is set.
                if (Thread.CurrentThread.CurrentUICulture.Name != value)
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
                    this.LocalizableStringsProvider.UpdateStrings();
                }
            }
        }

        #endregion

        #region Constructors

        public ProcessingManager(PictureFileManager imageFileManager, LocalizableStringsProvider localizableStringsProvider, TrialManager trialManager)
        {
            this.ImageFileManager = imageFileManager;
            this.LocalizableStringsProvider = localizableStringsProvider;
            this.TrialManager = trialManager;

            // Used only to check free space before a save.
            this.Storage = IsolatedStorageFile.GetUserStoreForApplication();

            this.ProcessingState = new ProcessingState();
            this.ConfigurationState = new ConfigurationState();
            this.MemoryCache = new MemoryCache();

            this.Transformations = new List<ITransformation>();
            this.AutomaticTransformationQueue = new List<ProcessingPictureData>();
            this.LoadPictureQueue = new List<ProcessingPictureData>();
            this.SavePictureQueue = new List<ProcessingPictureData>();

            this.SetupThreads();
        }

        #endregion

        #region Threads

        private BackgroundWorker ImageProcessingThread { get; set; }

        private PictureProcessing ImageProcessing { get; set; }

        private BackgroundWorker IOThread { get; set; }

        private PictureIOHandler ImageIOHandler { get; set; }

        /// <summary>
        /// LoadImage runs synchronously inside ProcessQueuedIOOperation; IOThread only saves.
        /// </summary>
        private void SetupThreads()
        {
            this.ImageProcessingThread = new BackgroundWorker();
            this.ImageProcessingThread.DoWork += new DoWorkEventHandler(this.ImageProcessingThread_DoWork);
            this.ImageProcessingThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.ImageProcessingThread_RunWorkerCompleted);
            this.ImageProcessing = new PictureProcessing();

            this.IOThread = new BackgroundWorker();
            this.IOThread.DoWork += new DoWorkEventHandler(this.IOThread_DoWork);
            this.IOThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.IOThread_RunWorkerCompleted);
            this.ImageIOHandler = new PictureIOHandler(this.ImageFileManager);
        }

        #endregion

        private IList<ProcessingPictureData> AutomaticTransformationQueue { get; set; }

        private IList<ProcessingPictureData> LoadPictureQueue { get; set; }

        private IList<ProcessingPictureData> SavePictureQueue { get; set; }

        private IList<ITransformation> Transformations { get; set; }

        public MemoryCache MemoryCache { get; private set; }

        private IFrameCreator FrameCreator { get; set; }

        private string FrameDescription { get; set; }

        #region Handling queues

        public void StartProcessing()
        {
            // Transformations and the load queue are built only on the first start; a start after
            // a pause resumes the existing queues.
            if (!this.ProcessingState.ProcessingStarted)
            {
                this.InitializeProcessing();
            }

            this.ProcessingState.ProcessingStarted = true;
            this.ProcessingState.ProcessingPaused = false;

            // Loads at most one picture, which queues its own transformation.
            this.ProcessQueuedIOOperation(false);
            this.ProcessQueuedTransformation();
        }

        public void PauseProcessing()
        {
            // Only stops new work being started. A running worker finishes, and its save waits in
            // the queue until processing restarts.
            this.ProcessingState.ProcessingPaused = true;
        }

        public void CancelProcessing()
        {
            // Handlers are raised before the queues are cleared. Running workers are not stopped;
            // their completion handlers still run, but with ProcessingStarted false they start
            // nothing new.
            if (this.ProcessingCanceled != null)
            {
                this.ProcessingCanceled(this, EventArgs.Empty);
            }

            this.ProcessingState.ProcessingStarted = false;
            this.AutomaticTransformationQueue.Clear();
            this.LoadPictureQueue.Clear();
            this.SavePictureQueue.Clear();
            this.MemoryCache.ClearCache();
        }

        private void InitializeProcessing()
        {
            this.Transformations = new List<ITransformation>();

            // Order matters: the trial texts go first, so later steps act on them too, then
            // denoise, then contrast, then the HSV steps. The frame comes after all of these, in
            // DoWorkInUIThread.
            if (this.TrialManager.IsTrial)
            {
                this.Transformations.Add(new AddTrialTexts("/Resources/Trial/Trial.jpg"));
            }

            ConfigurationState configuration = this.ConfigurationState;
            if (configuration.Denoise)
            {
                this.Transformations.Add(new GaussianDenoise());
            }

            // With white balance, contrast is done per RGB channel; without it, only V is changed.
            // IncreaseContrast wins over IncreaseContrastExtreme.
            if (configuration.AdjustWhiteBalance && configuration.IncreaseContrast)
            {
                this.Transformations.Add(new RGBHistogramStretch());
            }
            else if (configuration.AdjustWhiteBalance && configuration.IncreaseContrastExtreme)
            {
                this.Transformations.Add(new RGBHistogramEqualize());
            }

            bool valueContrast = !configuration.AdjustWhiteBalance && (configuration.IncreaseContrast || configuration.IncreaseContrastExtreme);
            // The HSV steps share one round trip: convert once, adjust V and then S, convert back.
            // The HSV histogram steps need V in 0 to 255, which holds when the input channels are.
            if (valueContrast || configuration.IncreaseSaturation || configuration.IncreaseSaturationExtreme)
            {
                this.Transformations.Add(new RGBToHSVConverter());
                if (valueContrast)
                {
                    this.Transformations.Add(configuration.IncreaseContrast ? (ITransformation)new HSVHistogramStretch() : new HSVHistogramEqualize());
                }

                if (configuration.IncreaseSaturation || configuration.IncreaseSaturationExtreme)
                {
                    this.Transformations.Add(new SaturationIncrease(configuration.IncreaseSaturation ? SaturationIncrease.IncreaseRatioStandard : SaturationIncrease.IncreaseRatioExtreme));
                }

                this.Transformations.Add(new HSVToRGBConverter());
            }

            this.FrameCreator = configuration.AddFrame ? FrameCreatorFactory.Create(configuration.ChosenFrame) : null;
            // Null unless a description was requested, even when a frame is added.
            this.FrameDescription = this.ConfigurationState.AddFrameDescription ? this.ConfigurationState.FrameDescription : null;

            foreach (PictureDescriptor pictureDescriptor in this.ProcessingState.PictureDescriptors)
            {
                this.LoadPictureQueue.Add(new ProcessingPictureData(pictureDescriptor));
            }
        }

        private void ProcessQueuedIOOperation()
        {
            this.ProcessQueuedIOOperation(true);
        }

        /// <summary>
        /// With loadAll, loading continues until the load queue is empty or
        /// MaxImagesInAutomaticQueue pictures are waiting.
        /// </summary>
        private void ProcessQueuedIOOperation(bool loadAll)
        {
            if (this.ProcessingState.ProcessingStarted && !this.ProcessingState.ProcessingPaused && !this.IOThread.IsBusy)
            {
                // Saves come before loads, so finished pictures leave memory before new ones are
                // decoded; only one save runs at a time.
                if (this.SavePictureQueue.Count > 0)
                {
                    long freeSpace = this.Storage.AvailableFreeSpace;
                    // Pixels holds one int per pixel, so a 3,000,000-pixel picture needs more than
                    // 1,000,000 bytes free. When space is short the save stays queued, and nothing
                    // retries it until the next call here.
                    long requiredSpace = SavePictureQueue[0].Image.Pixels.Length / 3;

                    if (freeSpace > requiredSpace)
                    {
                        this.IOThread.RunWorkerAsync(SavePictureQueue[0]);
                    }
                    else if (this.NotEnoughMemory != null)
                    {
                        this.NotEnoughMemory(this, EventArgs.Empty);
                    }
                }
                else if (this.LoadPictureQueue.Count > 0 && this.AutomaticTransformationQueue.Count < MaxImagesInAutomaticQueue)
                {
                    ProcessingPictureData imageData = this.LoadPictureQueue[0];
                    this.ImageIOHandler.LoadImage(imageData);
                    // Removed whether or not the picture was found.
                    this.LoadPictureQueue.Remove(imageData);
                    if (imageData.PictureNotFound)
                    {
                        // RemoveProcessed calls back into this method, which continues the
                        // loading.
                        this.RemoveProcessed(imageData.PictureDescriptor);
                    }
                    else
                    {
                        this.QueueAutomaticTransformation(imageData);
                    }

                    if (loadAll == true)
                    {
                        this.ProcessQueuedIOOperation();
                    }
                }
            }
        }

        private void ProcessQueuedTransformation()
        {
            if (this.ProcessingState.ProcessingStarted && !this.ProcessingState.ProcessingPaused && this.processingCount < 2 && this.AutomaticTransformationQueue.Count > 0 && !this.ImageProcessingThread.IsBusy)
            {
                ProcessingPictureData imageData = this.AutomaticTransformationQueue[0];
                this.AutomaticTransformationQueue.RemoveAt(0);
                // The buffer is returned to the pool in the completion handler.
                FloatColor[] allocatedMemory = this.MemoryCache.GetAllocatedMemory(imageData.Image.PixelWidth, imageData.Image.PixelHeight);
                this.ImageProcessingThread.RunWorkerAsync(new PictureProcessingThreadParams(imageData, allocatedMemory, this.Transformations, this.FrameCreator, this.FrameDescription));
            }
        }

        private void QueueAutomaticTransformation(ProcessingPictureData imageData)
        {
            this.AutomaticTransformationQueue.Add(imageData);
            this.ProcessQueuedTransformation();
        }

        private void QueueSavePicture(ProcessingPictureData imageData)
        {
            this.SavePictureQueue.Add(imageData);
            this.ProcessQueuedIOOperation();
        }

        private void QueueLoadPicture(ProcessingPictureData imageData)
        {
            this.LoadPictureQueue.Add(imageData);
            this.ProcessQueuedIOOperation();
        }

        #endregion

        #region Threads callbacks

        private void IOThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProcessingPictureData processingPictureData = e.Result as ProcessingPictureData;

            // After a cancel the queue has been cleared, so the picture may no longer be in it.
            if (this.SavePictureQueue.Contains(processingPictureData))
            {
                this.SavePictureQueue.Remove(processingPictureData);
            }

            // The picture leaves the processing state even if the save failed, since failures are
            // caught in IOThread_DoWork.
            this.RemoveProcessed(processingPictureData.PictureDescriptor);
        }

        private void RemoveProcessed(PictureDescriptor pictureDescriptor)
        {
            this.ProcessingState.RemoveProcessed(pictureDescriptor);

            if (this.ProcessingState.PictureDescriptors.Count == 0)
            {
                // Completion cleanup and ProcessingDone run only when ProcessingDone has a
                // subscriber; CancelProcessing raises ProcessingCanceled just before
                // ProcessingDone.
                if (this.ProcessingDone != null)
                {
                    this.CancelProcessing();
                    this.ProcessingDone(this, EventArgs.Empty);
                }
            }
            else
            {
                this.ProcessQueuedIOOperation();
            }
        }

        private void IOThread_DoWork(object sender, DoWorkEventArgs e)
        {
            ProcessingPictureData imageData = e.Argument as ProcessingPictureData;
            try
            {
                this.ImageIOHandler.SaveImage(imageData);
            }
            catch (Exception)
            {
                // A picture that can't be saved is skipped, as one that is no longer in the library.
            }

            // Set after the catch so the completion handler always receives the picture.
            e.Result = imageData;
        }

        private void ImageProcessingThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PictureProcessingThreadParams argument = e.Result as PictureProcessingThreadParams;
            // A null Image marks a picture whose processing failed; it is dropped without being
            // saved.
            if (argument.ImageData.Image != null)
            {
                // The frame is added here, before the save is queued.
                this.ImageProcessing.DoWorkInUIThread(argument);
                this.QueueSavePicture(argument.ImageData);
            }
            else
            {
                this.RemoveProcessed(argument.ImageData.PictureDescriptor);
            }

            // The buffer goes back to the pool before the next transformation asks for one.
            this.MemoryCache.ReleaseAllocatedMemory(argument.AllocatedMemory);

            lock (this)
            {
                this.processingCount--;
            }

            this.ProcessQueuedTransformation();
        }

        private void ImageProcessingThread_DoWork(object sender, DoWorkEventArgs e)
        {
            lock (this)
            {
                // Runs on the worker thread, hence the lock.
                this.processingCount++;
            }

            PictureProcessingThreadParams argument = e.Argument as PictureProcessingThreadParams;
            try
            {
                this.ImageProcessing.DoWork(argument);
            }
            catch (Exception)
            {
                // A picture that can't be processed is not saved: it is skipped.
                argument.ImageData.Image = null;
            }

            e.Result = argument;
        }

        #endregion

        #region Tombstone & state management

        public void TombstoneProcessingState()
        {
            PhoneApplicationService.Current.State[StateKeyProcessingState] = SilverlightSerializer.Serialize(this.ProcessingState);
            PhoneApplicationService.Current.State[StateKeyConfigurationState] = SilverlightSerializer.Serialize(this.ConfigurationState);
            PhoneApplicationService.Current.State[StateKeyCurrentUICultureName] = this.CurrentUICultureName;
        }

        public void LoadTombstonedProcessingState()
        {
            if (PhoneApplicationService.Current.State.ContainsKey(StateKeyProcessingState))
            {
                this.ProcessingState = SilverlightSerializer.Deserialize<ProcessingState>(PhoneApplicationService.Current.State[StateKeyProcessingState] as byte[]);
                // Forces StartProcessing to rebuild the transformations and the load queue from
                // the restored descriptors.
                this.ProcessingState.ProcessingStarted = false;
            }

            if (PhoneApplicationService.Current.State.ContainsKey(StateKeyConfigurationState))
            {
                this.ConfigurationState = SilverlightSerializer.Deserialize<ConfigurationState>(PhoneApplicationService.Current.State[StateKeyConfigurationState] as byte[]);
            }

            if (PhoneApplicationService.Current.State.ContainsKey(StateKeyCurrentUICultureName))
            {
                this.CurrentUICultureName = PhoneApplicationService.Current.State[StateKeyCurrentUICultureName] as string;
            }
        }

        public void SaveConfigurationState()
        {
            // Only the configuration and the culture persist across launches; the processing state
            // goes only into State.
            IsolatedStorageSettings.ApplicationSettings[StateKeyConfigurationState] = SilverlightSerializer.Serialize(this.ConfigurationState, true);
            IsolatedStorageSettings.ApplicationSettings[StateKeyCurrentUICultureName] = this.CurrentUICultureName;
        }

        public void LoadConfigurationState()
        {
            if (IsolatedStorageSettings.ApplicationSettings.Contains(StateKeyConfigurationState))
            {
                this.ConfigurationState = SilverlightSerializer.Deserialize<ConfigurationState>(IsolatedStorageSettings.ApplicationSettings[StateKeyConfigurationState] as byte[]);
            }

            if (IsolatedStorageSettings.ApplicationSettings.Contains(StateKeyCurrentUICultureName))
            {
                this.CurrentUICultureName = IsolatedStorageSettings.ApplicationSettings[StateKeyCurrentUICultureName] as string;
            }
        }
        #endregion

        public void OnScreenLocked()
        {
            if (this.ScreenLock != null)
            {
                this.ScreenLock(this, EventArgs.Empty);
            }
        }

        public void OnScreenUnlocked()
        {
            if (this.ScreenUnlocked != null)
            {
                this.ScreenUnlocked(this, EventArgs.Empty);
            }
        }
    }
}
