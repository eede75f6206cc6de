/*
 * WPF results view; the constructor just loads the layout declared in XAML.
 */
namespace Ixtetor.Activity.Core.Utility.View;

public partial class ObserverActivityResultsView
{
    public ObserverActivityResultsView()
    {
        InitializeComponent();
    }
}
