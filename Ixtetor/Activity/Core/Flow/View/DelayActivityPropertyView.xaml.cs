/*
 * WPF user control whose constructor just builds the content declared in XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.Flow.View;

public partial class DelayActivityPropertyView : UserControl
{
    public DelayActivityPropertyView()
    {
        InitializeComponent();
    }
}
