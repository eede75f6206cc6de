/*
 * Code-behind for the Filter settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.Transform.View;

public partial class FilterActivityPropertiesView : UserControl
{
    public FilterActivityPropertiesView()
    {
        InitializeComponent();
    }
}
