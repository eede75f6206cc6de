/*
 * Code-behind for the Alter settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.Transform.View;

public partial class AlterActivityPropertiesView : UserControl
{
    public AlterActivityPropertiesView()
    {
        InitializeComponent();
    }
}
