/*
 * Code-behind for the database input settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.IO.View;

public partial class DBInputActivityPropertiesView : UserControl
{
    public DBInputActivityPropertiesView()
    {
        InitializeComponent();
    }
}
