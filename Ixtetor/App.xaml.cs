using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using NodeNetwork;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Navigation;
using Ixtetor.Modules.ControlFooter;
using Ixtetor.Modules.ControlHeader;
using Ixtetor.Modules.StartScreen;
using Ixtetor.Modules.WorkflowDesigner;
using Ixtetor.Services;
using Ixtetor.Services.Activity;
using Ixtetor.Services.License;
using Ixtetor.Services.News;
using Ixtetor.Services.Workflow;
using Ixtetor.UI.Window;

namespace Ixtetor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        private static NavigationService m_navigationService;

        public static NavigationService NavigationService
        {
            get { return m_navigationService; }
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton(typeof(ILicenseService), () => { return new LicenseService(); });
            containerRegistry.Register(typeof(IWorkflowService), () => { return new WorkflowService(); });

            containerRegistry.RegisterSingleton(typeof(SettingsService), () => { return new SettingsService(); });
            containerRegistry.RegisterSingleton(typeof(INewsService), () => { return new NewsService(); });
            containerRegistry.RegisterSingleton(typeof(VersionService), () => { return new VersionService(); });

            containerRegistry.Register(typeof(IWorkflowLoggingService), () => { return new ConsoleWorkflowLoggingService(); });
            containerRegistry.Register(typeof(ActivityPropertyPageService), () => { var s = new ActivityPropertyPageService(); s.Initialize(); return s; });

            NodeNetwork.NNViewRegistrar.RegisterSplat();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

#if !DEBUG
            AppCenter.Start("<APPCENTER_APP_SECRET>", typeof(Analytics), typeof(Crashes));
            AppCenter.SetCountryCode(RegionInfo.CurrentRegion.TwoLetterISORegionName);
            Analytics.TrackEvent("App Started");
#endif

        }

        protected override void ConfigureModuleCatalog(Prism.Modularity.IModuleCatalog moduleCatalog)
        {
            moduleCatalog.AddModule<StartScreenModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<WorkflowDesignerModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<ControlHeaderModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<FooterModule>(InitializationMode.WhenAvailable);
        }

        protected override void InitializeModules()
        {
            base.InitializeModules();
        }

        protected override Window CreateShell()
        {
            MainWindow shell = null;
            SplashScreen Splash = new SplashScreen();
            Splash.Loaded += (object sender, RoutedEventArgs args) =>
            {
                shell = this.Container.Resolve<MainWindow>();
            };

            Splash.Closed += (object sender, EventArgs args) =>
            {
            };

            Splash.ShowDialog();
            return shell;
        }
    }
}
