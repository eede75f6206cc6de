/*
 * Exposes the news list from the current settings as an observable collection that the start
 * screen's news view can bind to.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using Ixtetor.Common.Core.Information;
using Ixtetor.Services;

namespace Ixtetor.Modules.StartScreen.ViewModels
{
    public class NewsViewModel : BindableBase
    {
        SettingsService m_settingsService;

        public ObservableCollection<NewsItem> NewsItems { get; set; } = new ObservableCollection<NewsItem>();
        public NewsViewModel(SettingsService SettingsService)
        {
            m_settingsService = SettingsService;
            // This replaces the empty initial collection with a copy taken once, so later changes
            // to the settings do not appear here.
            NewsItems = new ObservableCollection<NewsItem>(m_settingsService.GetSettings().News.News);
        }
    }
}
