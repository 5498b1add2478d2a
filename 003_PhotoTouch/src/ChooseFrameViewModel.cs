/*
 * Lists the frame indices the user can pick and, when the view sets a selection, stores that
 * choice in the shared configuration state and returns to the previous page. It never keeps the
 * selection itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight;
using RalteNia.PhotoTouch.Model;
using RalteNia.PhotoTouch.Model.State;
using RalteNia.PhotoTouch.Text;

namespace RalteNia.PhotoTouch.ViewModel
{
    public class ChooseFrameViewModel : ViewModelBase
    {
        #region Constructor
        public ChooseFrameViewModel(ConfigurationState configurationState, NavigationManager navigationManager)
        {
            ConfigurationState = configurationState;
            NavigationManager = navigationManager;
        }

        public void Initialize()
        {
        }
        #endregion

        /// <summary>
        /// The indices of the frames that can be chosen.
        /// </summary>
        public IList Frames
        {
            get
            {
                // Built on first read. The eleven indices 0 to 10 are the cases
                // FrameCreatorFactory.Create turns into frame creators.
                if (frames == null)
                    frames = new List<int>(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });

                return frames;
            }
        }
        private IList frames;

        /// <summary>
        /// The selected frame.
        /// </summary>
        public int SelectedFrame
        {
            // Every read gives -1, which matches no index in Frames.
            get { return -1; }

            set
            {
                // The choice is stored in the configuration state before GoBack leaves the page.
                ConfigurationState.SetChosenFrame(value);

                NavigationManager.GoBack();
            }
        }


        // Models the whole configuration. Supplies a settings object for the viewes.
        private ConfigurationState ConfigurationState { get; set; }

        private NavigationManager NavigationManager { get; set; }

        private BackgroundWorker LoadThumbnailsThread { get; set; }
    }
}
