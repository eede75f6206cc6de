/*
 * Backs the start screen's project navigation. The new, open and quick-open commands all navigate
 * "mainContentFrame" to the workflow designer. The last two also pass the workflow's file path as
 * the "filename" parameter. Recent workflows are read from the settings once, at construction.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.Generic;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Services;

namespace Ixtetor.Modules.StartScreen.ViewModels
{
    public class ProjectNavViewModel : BindableBase
    {
        private List<Workflow> m_recentWorkflows;
        private readonly IRegionManager m_regionManager;

        public DelegateCommand NewProjectCommand { get; set; }
        public DelegateCommand OpenProjectCommand { get; set; }
        /// <summary>
        /// This is a public field rather than a property, so XAML bindings cannot reach it;
        /// ProjectNav's code-behind calls it directly from its button click handler.
        /// </summary>
        public DelegateCommand<string> QuickOpenWorkflowCommand;


        public List<WorkflowSummary> RecentWorkflows { get; set; }

        public ProjectNavViewModel(IRegionManager RegionManager, SettingsService SettingsService)
        {
            m_regionManager = RegionManager;
            NewProjectCommand = new DelegateCommand(CreateNewProject);
            OpenProjectCommand = new DelegateCommand(OpenProject);

            QuickOpenWorkflowCommand = new DelegateCommand<string>(QuickOpenWorkflow);

            // This shares the settings' own list object instead of copying it.
            RecentWorkflows = SettingsService.GetSettings().RecentWorkflows;

        }

        private void QuickOpenWorkflow(string FileName)
        {
            // Unlike the header's open command, this always navigates and never publishes
            // OpenWorkflowEvent.
            m_regionManager.RequestNavigate("mainContentFrame", "WorkflowDesignerManagerView", new NavigationParameters { { "filename", FileName } });
        }

        private void OpenProject()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.DefaultExt = "vrt";
            dialog.AddExtension = true;
            // The dialog lists only .vrt files, and DefaultExt together with AddExtension appends
            // .vrt to a typed name that has no extension.
            dialog.Filter = "Ixtetor Workflow|*.vrt";

            if (dialog.ShowDialog() == true)
            {
                m_regionManager.RequestNavigate("mainContentFrame", "WorkflowDesignerManagerView", new NavigationParameters { { "filename", dialog.FileName } });
            }

        }

        private void CreateNewProject()
        {
            m_regionManager.RequestNavigate("mainContentFrame", "WorkflowDesignerManagerView");
        }
    }
}
