/*
 * Code-behind for the about panel in settings; only the constructor that takes a view model binds
 * the XAML to the shared `SettingsViewModel`.
 */
using System.Windows.Controls;
using Ixtetor.UI.Window;

namespace Ixtetor.UI.Forms.Settings;

public partial class SettingsAboutForm : UserControl
{
    private SettingsViewModel VM;

    public SettingsAboutForm()
    {
        InitializeComponent();
    }

    public SettingsAboutForm(SettingsViewModel ViewModel)
    {
        InitializeComponent();
        VM = ViewModel;
        DataContext = VM;
    }
}
