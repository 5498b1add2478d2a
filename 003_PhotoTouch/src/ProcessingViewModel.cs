/*
 * Drives the processing page. Initialize starts the processing manager when the processing state
 * holds pictures, and otherwise shows the done view at once. MainControlName picks which of the
 * two views, "Progress" or "Done", the page shows. ShowContent hides the content while the manager
 * reports a screen lock. The manager's events switch the page to Done, hide or show the content,
 * or cancel and go back when memory runs out. Pressing back during processing pauses it and asks
 * whether to stop. Cleanup removes the four handlers subscribed in the constructor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RalteNia.PhotoTouch.Model;
using RalteNia.PhotoTouch.Model.State;
using RalteNia.PhotoTouch.Text;

namespace RalteNia.PhotoTouch.ViewModel.Processing
{
    public class ProcessingViewModel : ViewModelBase
    {
        #region Constructor
        public ProcessingViewModel(
            ProcessingManager processingManager,
            ProcessingState processingState,
            NavigationManager navigationManager)
        {
            ProcessingManager = processingManager;
            ProcessingState = processingState;
            NavigationManager = navigationManager;

            // These handlers stay attached, and the manager keeps this view model reachable, until
            // Cleanup unsubscribes them.
            ProcessingManager.NotEnoughMemory += ProcessingManager_NotEnoughMemory;
            ProcessingManager.ProcessingDone += ProcessingManager_ProcessingDone;
            ProcessingManager.ScreenLock += ProcessingManager_ScreenLock;
            ProcessingManager.ScreenUnlocked += ProcessingManager_ScreenUnlocked;
        }

        public void Initialize()
        {
            // Content is shown again on every Initialize, even if a lock had hidden it.
            ShowContent = true;

            // If there are pictures that should be processed
            if (ProcessingState.PictureDescriptors.Count > 0)
            {
                // With, say, three pictures, the progress view is chosen and the start time is
                // recorded before processing begins.
                MainControlName = ProcessingControlProgress;
                startProcessingTime = DateTime.Now;

                ProcessingManager.StartProcessing();
            }
            else
            {
                // With an empty picture list, the manager is never started.
                MainControlName = ProcessingControlDone;
            }
        }
        #endregion

        #region UI Properties
        private string mainControlName;
        public string MainControlName
        {
            get { return mainControlName; }
            set {
                // PropertyChanged is raised only on a real change, so setting Done twice notifies
                // the view once.
                if(mainControlName != value)
                {
                    mainControlName = value;
                    RaisePropertyChanged("MainControlName");
                }
            }
        }

        private bool showContent;
        public bool ShowContent
        {
            get { return showContent; }
            set {
                if(showContent != value)
                {
                    showContent = value;
                    RaisePropertyChanged("ShowContent");
                }
            }
        }
        #endregion

        /// <summary>
        /// Initialize and the event handlers set MainControlName only to these two strings.
        /// </summary>
        public const string ProcessingControlProgress = "Progress";
        public const string ProcessingControlDone = "Done";

        #region Commands
        public ICommand CheckBackNavigation
        {
            get
            {
                if (checkBackNavigation == null)
                {
                    // The command receives the back navigation's CancelEventArgs. Setting Cancel
                    // keeps the user on the page.
                    checkBackNavigation = new RelayCommand<CancelEventArgs>(args => {
                        // We Use this check to prevent the message box when we stay, when the processing is done and the user presses back
                        if (MainControlName != ProcessingControlDone)
                        {
                            // Processing is paused while the modal question is open.
                            // StartProcessing is called again if the user chooses to stay.
                            ProcessingManager.PauseProcessing();
                            if(MessageBox.Show(LocalizableStrings.StopProcessingMessageQuestion, LocalizableStrings.StopProcessingMessageCaption, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                            {
                                // The user doesn't want to leave. So the processing must be made again.

                                ProcessingManager.StartProcessing();

                                args.Cancel = true;
                                return;
                            }
                            else
                            {
                                // You have to tell the processing manager to cancel the processing, if you leave with pressing back.
                                ProcessingManager.CancelProcessing();
                            }
                        }
                        else
                        {
                            // Once processing is done, back leaves without asking but still calls
                            // CancelProcessing.
                            ProcessingManager.CancelProcessing();
                        }
                    });
                }

                return checkBackNavigation;
            }
        }

        private ICommand checkBackNavigation;
        #endregion

        #region Helpers
        private void ProcessingManager_ProcessingDone(object sender, EventArgs e)
        {
            MainControlName = ProcessingControlDone;
        }

        private void ProcessingManager_NotEnoughMemory(object sender, EventArgs e)
        {
            // Processing is cancelled before the message box appears. The page is left only after
            // the user dismisses it.
            ProcessingManager.CancelProcessing();

            MessageBox.Show(LocalizableStrings.NotEnoughMemoryMessageText, LocalizableStrings.NotEnoughMemoryMessageCaption, MessageBoxButton.OK);

            NavigationManager.GoBack();
        }

        private void ProcessingManager_ScreenLock(object sender, EventArgs e)
        {
            // Content is hidden while the screen is locked. ScreenUnlocked shows it again.
            ShowContent = false;
        }

        private void ProcessingManager_ScreenUnlocked(object sender, EventArgs e)
        {
            ShowContent = true;
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // The check skips unsubscribing when the constructor was given a null manager.
            if(ProcessingManager != null)
            {
                ProcessingManager.NotEnoughMemory -= ProcessingManager_NotEnoughMemory;
                ProcessingManager.ProcessingDone -= ProcessingManager_ProcessingDone;
                ProcessingManager.ScreenLock -= ProcessingManager_ScreenLock;
                ProcessingManager.ScreenUnlocked -= ProcessingManager_ScreenUnlocked;
            }
        }
        #endregion

        #region Fields
        private DateTime startProcessingTime;
        #endregion

        #region Properties
        // The processing manager. Makes the processing with the given settings.
        private ProcessingManager ProcessingManager { get; set; }

        // Contains the pictures that should be processed
        private ProcessingState ProcessingState { get; set; }

        private NavigationManager NavigationManager { get; set; }
        #endregion
    }
}
