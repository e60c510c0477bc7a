/*
 * Base for view models: NotifyChanged raises PropertyChanged with the given name, and does nothing
 * while no handler is attached.
 */
using System.ComponentModel;

namespace PatientBridge.Shared.View
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
