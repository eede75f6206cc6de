/*
 * Prism module for the header. RegisterTypes maps UserConfigView to UserConfigViewModel for
 * navigation. OnInitialized, called by Prism after registration, attaches UserConfigView to the
 * "mainHeaderFrame" region through the region manager injected at construction.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Ixtetor.Modules.ControlFooter.Views;
using Ixtetor.Modules.ControlHeader.ViewModels;
using Ixtetor.Modules.ControlHeader.Views;

namespace Ixtetor.Modules.ControlHeader
{
    public class ControlHeaderModule : IModule
    {
        private readonly IRegionManager m_regionManager;

        public ControlHeaderModule(IRegionManager RegionManager)
        {
            m_regionManager = RegionManager;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<UserConfigView, UserConfigViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // RegisterViewWithRegion shows the view as soon as the region appears, without any
            // navigation request.
            m_regionManager.RegisterViewWithRegion("mainHeaderFrame", typeof(UserConfigView));
        }
    }
}
