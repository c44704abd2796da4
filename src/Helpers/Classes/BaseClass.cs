using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Helpers.Classes
{
    /// <summary>
    /// Base of the models that tell bound views when a property changes.
    /// </summary>
    public class BaseClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
