/*
 * Code-behind for a plugins settings panel; only the constructor that takes a view model binds the
 * XAML to the shared `SettingsViewModel`.
 */
using System.Windows.Controls;
using Ixtetor.UI.Window;

namespace Ixtetor.UI.Forms.Settings;

public partial class PluginsSettingsForm : UserControl
{
    private SettingsViewModel VM;

    public PluginsSettingsForm()
    {
        InitializeComponent();
    }

    public PluginsSettingsForm(SettingsViewModel ViewModel)
    {
        InitializeComponent();
        VM = ViewModel;
        DataContext = VM;
    }
}
