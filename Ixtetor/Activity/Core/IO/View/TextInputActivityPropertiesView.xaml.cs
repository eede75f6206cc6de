/*
 * Code-behind for the text input settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.IO.View;

public partial class TextInputActivityPropertiesView : UserControl
{
    public TextInputActivityPropertiesView()
    {
        InitializeComponent();
    }
}
