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
            // Pairs the view with its view model explicitly.
            containerRegistry.RegisterForNavigation<WorkflowDesignerManagerView, WorkflowDesignerManagerViewModel>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
