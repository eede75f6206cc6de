using Prism.Ioc;
using Prism.Modularity;
using Ixtetor.Modules.WorkflowDesigner.ViewModels;
using Ixtetor.Modules.WorkflowDesigner.Views;

namespace Ixtetor.Modules.WorkflowDesigner
{
    /// <summary>
    /// Prism module of the workflow designer, shown in mainContentFrame by navigation.
    /// </summary>
    public class WorkflowDesignerModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The view model's name does not follow the view's, so the pair is registered.
            containerRegistry.RegisterForNavigation<WorkflowDesignerManagerView, WorkflowDesigerManagerViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
