using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtetor.Node;

namespace Ixtetor.Components.ViewModel
{
    /// <summary>
    /// Base of the component view models. It is not NodeNetwork's NodeViewModel, and lives where
    /// only the components see it.
    /// </summary>
    public class NodeViewModel : ObservableObject
    {
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
