/*
 * Prism module for the start screen. RegisterTypes makes StartScreenView navigable with
 * StartScreenViewModel. OnInitialized then attaches StartScreenView to the main content frame, and
 * ProjectNav and NewsView to the start screen's navigation and news frames.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Ixtetor.Modules.StartScreen.ViewModels;
using Ixtetor.Modules.StartScreen.Views;

namespace Ixtetor.Modules.StartScreen
{
    public class StartScreenModule : IModule
    {
        private readonly IRegionManager m_regionManager;

        public StartScreenModule(IRegionManager RegionManager)
        {
            m_regionManager = RegionManager;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Only StartScreenView gets a navigation registration; ProjectNav and NewsView are
            // shown purely through region registration.
            containerRegistry.RegisterForNavigation<StartScreenView, StartScreenViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            m_regionManager.RegisterViewWithRegion("mainContentFrame", typeof(StartScreenView));
            m_regionManager.RegisterViewWithRegion("startScreenNavFrame", typeof(ProjectNav));
            m_regionManager.RegisterViewWithRegion("startScreenNewsFrame", typeof(NewsView));
        }
    }
}
