// Stand-in for MVVM Light (GalaSoft.MvvmLight for Windows Phone 7.1): the view model base, relay commands
// and EventToCommand.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This is empty here; in MVVM Light, Cleanup unregisters the view model from the default
        /// Messenger.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        public void Dispose()
        {
            Cleanup();
        }
    }
}

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }

    /// <summary>Executes Command when its trigger fires, with the event's args where PassEventArgsToCommand.</summary>
    public class EventToCommand : TriggerAction
    {
        public ICommand Command { get; set; }

        public bool PassEventArgsToCommand { get; set; }

        protected override void Invoke(object parameter)
        {
            // This executes without first checking CanExecute, and a null Command throws. MVVM
            // Light's EventToCommand checks CanExecute and skips a null Command.
            Command.Execute(PassEventArgsToCommand ? parameter : null);
        }
    }
}
