/*
 * WPF user control code-behind; the constructor only builds the content declared in its XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.Transform.View;

public partial class DuplicatorActivityPropertyView : UserControl
{
    public DuplicatorActivityPropertyView()
    {
        InitializeComponent();
    }
}
