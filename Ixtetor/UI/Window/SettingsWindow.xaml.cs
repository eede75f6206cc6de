/*
 * Builds one SettingsViewModel over the container's SettingsService and hands that same instance
 * to the window and to the connections, plugins and about pages, so every page works through the
 * same view model.
 */
using System.Windows;
using Ixtetor.Services;
using Ixtetor.UI.Forms.Settings;
using Prism.Ioc;

namespace Ixtetor.UI.Window
{
    /// <summary>
    /// The settings pages, sharing one SettingsViewModel.
    /// </summary>
    public partial class SettingsWindow : System.Windows.Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
            var viewModel = new SettingsViewModel(((App)Application.Current).Container.Resolve<SettingsService>());
            DataContext = viewModel;
            connectionsTab.Content = new ConnectionsSettingsForm(viewModel);
            pluginsTab.Content = new PluginsSettingsForm(viewModel);
            aboutTab.Content = new SettingsAboutForm(viewModel);
        }
    }
}
