/*
 * Command whose CanExecuteChanged notification can be raised on demand.
 */
using System.Windows.Input;

namespace Ixtetor.Node
{
    public interface INodifyCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
