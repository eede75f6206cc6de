using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;

namespace Ixtetor.UI.Forms
{
    /// <summary>
    /// A page shown in the main window's dialog host: a property view and a button that closes it.
    /// </summary>
    public class PropertyPage : UserControl
    {
        public PropertyPage()
        {
        }

        public PropertyPage(FrameworkElement View)
        {
            var close = new Button
            {
                Content = "Close",
                Command = DialogHost.CloseDialogCommand,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 16, 0, 0),
            };
            var panel = new DockPanel { Margin = new Thickness(16), MinWidth = 420 };
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(close);
            panel.Children.Add(View);
            Content = panel;
        }
    }
}
