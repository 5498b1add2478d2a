/*
 * Drives the picture-selection page. Initialize starts a background load that wraps each picture
 * from the file manager in a selectable thumbnail, marks those already in the processing state,
 * groups them into rows of three and publishes them through Thumbnails. Each selection change
 * re-raises HasSelectedPictures. ConfirmPictures copies the selected descriptors into the
 * processing state and navigates back, while ClearLists only drops the lists; both are ignored
 * while a load runs. Cleanup detaches the worker's handlers.
 */
namespace RalteNia.PhotoTouch.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Media;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using RalteNia.PhotoTouch.Model;
    using RalteNia.PhotoTouch.Model.State;
    using RalteNia.SilverlightExtensions.DataSource;

    public class ChooseImagesViewModel : ViewModelBase
    {
        private PictureFileManager ImageFileManager { get; set; }
        private ProcessingState ProcessingState { get; set; }
        private NavigationManager NavigationManager { get; set; }
        private IList<PictureThumbnail> InnerThumbnails { get; set; }
        private BackgroundWorker LoadThumbnailsThread { get; set; }
        
        /// <summary>
        /// Also raises HasSelectedPictures, because a new list can change whether anything is
        /// selected.
        /// </summary>
        public IList Thumbnails
        { 
            get { return thumbnails; }
            
            private set
            { 
                thumbnails = value; 
                RaisePropertyChanged("Thumbnails");
                RaisePropertyChanged("HasSelectedPictures");
            }
        }

        private IList thumbnails;
        
        public bool IsLoading
        { 
            get{ return isLoading;  } 
            
            private set
            { 
                if (isLoading != value)
                {
                    isLoading = value; 
                    RaisePropertyChanged("IsLoading");
                }
            }
        }

        private bool isLoading;
        
        public ICommand ConfirmPictures
        { 
            get
            { 
                if (confirmPictures == null)
                {
                    // Created once on first access and then cached, so bindings always get the
                    // same command.
                    confirmPictures = new RelayCommand(() =>
                    {
                        // Skipped during a load because the worker is still rebuilding
                        // InnerThumbnails.
                        if (!IsLoading)
                        {
                            ProcessingState.SetToProcess(InnerThumbnails.Where(thumbnail => thumbnail.Selected).Select(thumbnail => thumbnail.Picture).ToList());
                            // Clears the backing field rather than the property, so no change
                            // notification is raised here.
                            thumbnails = null;
                            InnerThumbnails = null;
                            NavigationManager.GoBack();
                        }
                    });
                }

                return confirmPictures; 
            }
        }

        private ICommand confirmPictures;
        
        public ICommand ClearLists
        { 
            get
            { 
                if (clearLists == null)
                {
                    clearLists = new RelayCommand(() =>
                    {
                        if (!IsLoading)
                        {
                            thumbnails = null;
                            InnerThumbnails = null;
                        }
                    });
                }

                return clearLists; 
            }
        }

        private ICommand clearLists;

        public bool HasSelectedPictures
        {
            // False before anything has been loaded or after the lists are cleared, since
            // InnerThumbnails is then null.
            get { return InnerThumbnails != null && InnerThumbnails.Where(thumbnail => thumbnail.Selected).Select(thumbnail => thumbnail.Picture).Count() > 0; }
        }

        public ChooseImagesViewModel(PictureFileManager imageFileManager, ProcessingState processingState, NavigationManager navigationManager)
        {
            ImageFileManager = imageFileManager;
            ProcessingState = processingState; 
            NavigationManager = navigationManager;

            LoadThumbnailsThread = new BackgroundWorker();
            LoadThumbnailsThread.DoWork += LoadThumbnailsThread_DoWork;
            LoadThumbnailsThread.RunWorkerCompleted += LoadThumbnailsThread_RunWorkerCompleted;
        }

        private void LoadThumbnailsThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reset whatever the outcome, but the result is only published when the worker
            // finished without an error or cancellation.
            IsLoading = false;
            
            if (!e.Cancelled && e.Error == null)
            {
                Thumbnails = e.Result as IList;
            }
        }

        private void LoadThumbnailsThread_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; startTime feeds the minimum-duration wait at the end.
            DateTime startTime = DateTime.Now;
            
            // Deferred query over the descriptors already chosen. Each Contains below enumerates
            // it again and matches by PictureDescriptor's name-and-date equality.
            IEnumerable<PictureDescriptor> chosenPictures = ProcessingState.PictureDescriptors.Select(pictureDescriptor => pictureDescriptor);
            InnerThumbnails = new List<PictureThumbnail>();
            IList<Model.PictureWithThumbnail> pictureWithThumbnailList = ImageFileManager.PictureWithThumbnailList;
             
            foreach (Model.PictureWithThumbnail pictureWithThumbnail in pictureWithThumbnailList)
            {
                // Each thumbnail's selection callback re-raises HasSelectedPictures so bindings
                // see the new value when a picture is toggled.
                InnerThumbnails.Add(new PictureThumbnail(pictureWithThumbnail.Picture, pictureWithThumbnail.ThumbnailStream, chosenPictures.Contains(pictureWithThumbnail.Picture), () => RaisePropertyChanged("HasSelectedPictures")));
            }

            IList<ThreePictureThumbnail> threePictureThumbnails = new List<ThreePictureThumbnail>();
            // Chunks the thumbnails into rows of three and pads the last row with nulls: seven
            // thumbnails give rows (0,1,2), (3,4,5) and (6,null,null).
            for (int i = 0; i < InnerThumbnails.Count; i += 3)
            {
                threePictureThumbnails.Add(new ThreePictureThumbnail(
                    InnerThumbnails[i],
                    i + 1 < InnerThumbnails.Count ? InnerThumbnails[i + 1] : null,
                    i + 2 < InnerThumbnails.Count ? InnerThumbnails[i + 2] : null));
            }
                        
            // Wrapped in a VirtualizedDataSource and handed to RunWorkerCompleted through
            // e.Result.
            e.Result = new VirtualizedDataSource<ThreePictureThumbnail>(threePictureThumbnails);

            // Holds the load to at least 600 ms: a 150 ms load sleeps 450 ms, and a 700 ms load
            // does not sleep.
            int millisecondsToSleep = 600 - (int)(DateTime.Now - startTime).TotalMilliseconds;
            if (millisecondsToSleep > 0)
            {
                Thread.Sleep(millisecondsToSleep);
            }
        }

        public void Initialize()
        {
            // A call made while a load is still running is ignored, since the worker cannot run
            // twice at once.
            if (!LoadThumbnailsThread.IsBusy)
            {
                IsLoading = true;
                LoadThumbnailsThread.RunWorkerAsync();
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // With the handlers detached, a load that is still running no longer publishes its
            // result to this view model.
            if (LoadThumbnailsThread != null)
            {
                LoadThumbnailsThread.DoWork -= LoadThumbnailsThread_DoWork;
                LoadThumbnailsThread.RunWorkerCompleted -= LoadThumbnailsThread_RunWorkerCompleted;
            }
        }
    }

    /// <summary>
    /// One display row of up to three thumbnails. PT1 is always set by the loader, and the Exists
    /// flags report which slots are filled, for binding.
    /// </summary>
    public class ThreePictureThumbnail
    {
        public ThreePictureThumbnail(PictureThumbnail pt1, PictureThumbnail pt2, PictureThumbnail pt3)
        {
            PT1 = pt1;
            PT2 = pt2;
            PT3 = pt3;
        }

        public PictureThumbnail PT1 { get; private set; }
        public PictureThumbnail PT2 { get; private set; }
        public PictureThumbnail PT3 { get; private set; }

        public bool PT1Exists
        {
            get { return PT1 != null; }
        }

        public bool PT2Exists
        {
            get { return PT2 != null; }
        }

        public bool PT3Exists
        {
            get { return PT3 != null; }
        }
    }

    /// <summary>
    /// A selectable picture whose image is decoded lazily from its thumbnail stream.
    /// </summary>
    public class PictureThumbnail
    {
        private Action selectedChangedAction;

        public PictureThumbnail(PictureDescriptor picture, Stream imageSourceStream, bool selected, Action selectedChangedAction)
        {
            Picture = picture;
            ImageSourceStream = imageSourceStream;
            // Assigned before the callback is stored, so the initial selection does not trigger
            // it.
            Selected = selected;
            this.selectedChangedAction = selectedChangedAction;
        }

        public PictureDescriptor Picture { get; private set; }
        private Stream ImageSourceStream { get; set; }
        private System.Windows.Media.Imaging.BitmapImage imageSource;
        
        public ImageSource ImageSource
        {
            get 
            {
                // Decodes the stream on first access only and reuses the bitmap afterwards, so the
                // stream must still be readable at that point.
                if (imageSource == null)
                {
                    imageSource = new System.Windows.Media.Imaging.BitmapImage();
                    imageSource.SetSource(ImageSourceStream);
                }

                return imageSource; 
            }
        }

        private bool selected;

        public bool Selected
        {
            get { return selected; }

            set
            {
                // The callback fires only when the value really changes.
                if (value != selected)
                {
                    selected = value;
                    if (selectedChangedAction != null)
                    {
                        selectedChangedAction();
                    }
                }
            }
        }
    }
}
