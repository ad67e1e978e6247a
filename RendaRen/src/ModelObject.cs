using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RendaRen
{
    /// <summary>
    /// Base of the list models: tells bound views that a property changed.
    /// </summary>
    public class ModelObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
