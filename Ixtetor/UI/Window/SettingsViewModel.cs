using System.Windows.Data;
using Ixtetor.Common.Configuration;
using Ixtetor.Services;
using Prism.Mvvm;

namespace Ixtetor.UI.Window
{
    public class SettingsViewModel : BindableBase
    {
        private readonly SettingsService m_settingsService;

        public SettingsViewModel(SettingsService SettingsService)
        {
            m_settingsService = SettingsService;
        }

        public Settings Settings => m_settingsService.GetSettings();

        /// <summary>
        /// Saves the settings and shows the changed connections in the lists bound to them.
        /// </summary>
        public void Save()
        {
            m_settingsService.SaveSettings();
            CollectionViewSource.GetDefaultView(Settings.Connections).Refresh();
        }
    }
}
