/*
 * WPF view code-behind; the constructor only loads the XAML-declared layout and bindings.
 */
namespace Ixtetor.Activity.Core.Flow.View;

public partial class ConditionActivityPropertyView
{
    public ConditionActivityPropertyView()
    {
        InitializeComponent();
    }
}
