/*
 * Base for models that raise PropertyChanged. The handler is copied to a local before the null
 * check, so a subscriber removed in between cannot cause a null call. An omitted name defaults to
 * the calling member through CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Launcher.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
