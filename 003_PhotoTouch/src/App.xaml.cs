/*
 * Application class that builds the root phone frame and the shared managers, then forwards
 * lifecycle and lock-screen events to the ProcessingManager. The constructor's order matters:
 * InitializeComponent loads the resources that InitializeApplication reads, and
 * InitializePhoneApplication creates the RootFrame that NavigationManager and the
 * Obscured/Unobscured handlers need. Launch and close load and save configuration, while
 * deactivation and activation tombstone and restore processing state.
 */
namespace RalteNia.PhotoTouch
{
    using System;
    using System.Diagnostics;
    using System.Resources;
    using System.Windows;
    using System.Windows.Navigation;
    using RalteNia.PhotoTouch.Model;
    using RalteNia.PhotoTouch.Model.Trial;
    using RalteNia.PhotoTouch.Text;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;

    public partial class App : Application
    {       
        public PhoneApplicationFrame RootFrame { get; private set; }

        public ProcessingManager ProcessingManager { get; private set; }

        public NavigationManager NavigationManager { get; private set; }  

        public PictureFileManager PictureFileManager { get; private set; }

        public TrialManager TrialManager { get; private set; }

        public App()
        {
            // Subscribed before anything else so exceptions thrown during initialization also
            // reach the handler.
            this.UnhandledException += this.Application_UnhandledException;

            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Must run before InitializeApplication, which looks up the LocalizableStringsProvider
            // resource.
            this.InitializeComponent();

            this.InitializePhoneApplication();
            // Depends on RootFrame, so it cannot run before InitializePhoneApplication.
            this.InitializeApplication();
        }

        private void InitializeApplication()
        {
            this.NavigationManager = new NavigationManager(this.RootFrame);
            this.PictureFileManager = new PictureFileManager();
            this.TrialManager = new TrialManager();
            // The "as" cast yields null if the resource is missing or of another type, and that
            // null is passed on unchecked.
            this.ProcessingManager = new ProcessingManager(this.PictureFileManager, this.Resources["LocalizableStringsProvider"] as LocalizableStringsProvider, this.TrialManager);
            // With idle detection disabled the app keeps running under the lock screen, so
            // processing can continue while the screen is obscured.
            PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;
            // Obscured and Unobscured fire when the lock screen covers or uncovers the frame, and
            // are mapped to screen-locked and screen-unlocked notifications.
            this.RootFrame.Obscured += new EventHandler<ObscuredEventArgs>(RootFrame_Obscured);
            this.RootFrame.Unobscured += new EventHandler(RootFrame_Unobscured);
        }

        private void RootFrame_Obscured(object sender, ObscuredEventArgs e)
        {
            this.ProcessingManager.OnScreenLocked();
        }

        private void RootFrame_Unobscured(object sender, System.EventArgs e)
        {
            this.ProcessingManager.OnScreenUnlocked();
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // A fresh launch restores only saved configuration, not tombstoned processing state.
            this.ProcessingManager.LoadConfigurationState();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Returning from deactivation restores the processing state saved in
            // Application_Deactivated.
            this.ProcessingManager.LoadTombstonedProcessingState();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            this.ProcessingManager.TombstoneProcessingState();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Closing persists configuration, the counterpart of Application_Launching.
            this.ProcessingManager.SaveConfigurationState();
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Guards InitializePhoneApplication so the frame and its handlers are created only once.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
            {
                return;
            }

            this.RootFrame = new TransitionFrame();
            this.RootFrame.Navigated += this.CompleteInitializePhoneApplication;
            this.RootFrame.NavigationFailed += this.RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // RootVisual is set on the first completed navigation, so the frame appears only once
            // it has content.
            if (this.RootVisual != this.RootFrame) 
            {
                this.RootVisual = this.RootFrame;
            }
 
            // Unsubscribing makes this handler run once, after the first navigation.
            this.RootFrame.Navigated -= this.CompleteInitializePhoneApplication;
        }
    }
}
