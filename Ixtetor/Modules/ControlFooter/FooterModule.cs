/*
 * Prism module for the footer. Its constructor keeps the injected region manager, and
 * RegisterTypes maps FooterView to FooterViewModel for navigation. OnInitialized, which Prism
 * calls after registration, attaches FooterView to the "mainFooterFrame" region.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Ixtetor.Modules.ControlFooter.ViewModels;
using Ixtetor.Modules.ControlFooter.Views;

namespace Ixtetor.Modules.ControlFooter
{
    public class FooterModule : IModule
    {
        private readonly IRegionManager m_regionManager;

        public FooterModule(IRegionManager RegionManager)
        {
            m_regionManager = RegionManager;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<FooterView, FooterViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            m_regionManager.RegisterViewWithRegion("mainFooterFrame", typeof(FooterView));
        }
    }
}
