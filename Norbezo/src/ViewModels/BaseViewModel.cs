using System.ComponentModel;

namespace Norbezo.ViewModels
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged for the property named by the caller.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
