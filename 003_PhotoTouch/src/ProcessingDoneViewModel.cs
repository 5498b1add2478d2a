/*
 * Offers one command that returns to the previous page through the navigation manager.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RalteNia.PhotoTouch.Model;

namespace RalteNia.PhotoTouch.ViewModel.Processing
{
    public class ProcessingDoneViewModel : ViewModelBase
    {
        #region Constructor
        public ProcessingDoneViewModel(NavigationManager navigationManager)
        {
            NavigationManager = navigationManager;
        }

        public void Initialize() { }
        #endregion

        private NavigationManager NavigationManager { get; set; }

        #region Commands
        public ICommand GoBack
        {
            get
            {
                // The RelayCommand is created on first read, and the same instance is returned
                // afterwards.
                if(goBack == null)
                    goBack = new RelayCommand(() => NavigationManager.GoBack());

                return goBack;
            }
        }
        private ICommand goBack;
        #endregion
    }
}
