/*
 * Supports change notification for view models. SetProperty stores a value and raises
 * PropertyChanged with the calling property's name, which CallerMemberName fills in. The
 * RaisePropertyChanged overloads raise the event for one name or several. RaiseEventHandler
 * invokes a plain EventHandler with EventArgs.Empty when it has subscribers.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BCSConnector.ViewModels
{
    /// <summary>
    /// Change notification for the view models of the windows and dialogs.
    /// </summary>
    internal abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetProperty<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
        {
            // The field is stored and the event raised on every call, even when the value is
            // unchanged.
            field = value;
            RaisePropertyChanged(propertyName);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void RaisePropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Raises a command's event, when someone handles it.
        /// </summary>
        protected void RaiseEventHandler(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
