using System;
using System.Windows;
using Ixtetor.Event;
using Ixtetor.Services;
using Ixtetor.Services.News;
using Microsoft.AppCenter.Crashes;
using Prism.Events;
using Prism.Ioc;

namespace Ixtetor
{
    /// <summary>
    /// Shown while the program loads: fetches the news into the settings, then closes itself.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
            Loaded += SplashScreen_Loaded;
        }

        private async void SplashScreen_Loaded(object sender, RoutedEventArgs e)
        {
            var container = ((App)Application.Current).Container;
            var eventBus = container.Resolve<IEventAggregator>();
            var settingsService = container.Resolve<SettingsService>();

            eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.CheckingNews);
            try
            {
                settingsService.GetSettings().News = await container.Resolve<INewsService>().GetNews();
                settingsService.SaveSettings();
            }
            catch (Exception ex)
            {
                // Without news the start screen shows the ones fetched last time.
                Crashes.TrackError(ex);
            }
            eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.Idle);

            Close();
        }
    }
}
