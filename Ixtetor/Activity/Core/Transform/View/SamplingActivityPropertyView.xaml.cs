/*
 * WPF user control code-behind whose constructor only builds the content defined in XAML.
 */
using System.Windows.Controls;

namespace Ixtetor.Activity.Core.Transform.View;

public partial class SamplingActivityPropertyView : UserControl
{
    public SamplingActivityPropertyView()
    {
        InitializeComponent();
    }
}
