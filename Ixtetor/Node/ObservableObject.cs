/*
 * Base class that raises PropertyChanged. CallerMemberName fills in the calling member's name, so
 * a property setter can call OnPropertyChanged() with no argument.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtetor.Node
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
