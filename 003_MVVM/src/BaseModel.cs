using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MVVM
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the named property.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
