/*
 * Keeps the open workflow designers and the selected one, and turns event-bus requests into
 * actions on them. New and open resolve a designer view model from the container, append it and
 * select it, and open then loads the file into it. Save, run and stop go to the selected
 * designer's commands and are ignored when none is selected, while run-all executes the run
 * command of every open designer.
 */
using System.Collections.ObjectModel;
using Ixtetor.Event;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;

namespace Ixtetor.Modules.WorkflowDesigner.ViewModels
{
    /// <summary>
    /// The open workflows, a designer tab each. The toolbar's requests act on the shown workflow,
    /// run-all on every one.
    /// </summary>
    public class WorkflowDesignerManagerViewModel : BindableBase
    {
        /// <summary>
        /// Resolves the designer view model for each workflow that is added.
        /// </summary>
        private readonly IContainerProvider m_container;
        private WorkflowDesignerViewModel m_selectedWorkflow;

        public WorkflowDesignerManagerViewModel(IContainerProvider Container, IEventAggregator EventBus)
        {
            m_container = Container;

            // These Prism subscriptions use the default options: the handlers run on the
            // publisher's thread and are held by weak reference.
            EventBus.GetEvent<NewWorkflowEvent>().Subscribe(NewWorkflow);
            EventBus.GetEvent<OpenWorkflowEvent>().Subscribe(OpenWorkflow);
            EventBus.GetEvent<SaveWorkflowEvent>().Subscribe(SaveWorkflow);
            EventBus.GetEvent<RunWorkflowEvent>().Subscribe(RunWorkflow);
            EventBus.GetEvent<StopCurrentWorkflowEvent>().Subscribe(StopWorkflow);
            EventBus.GetEvent<RunAllWorkflowsEvent>().Subscribe(RunAllWorkflows);
        }

        public ObservableCollection<WorkflowDesignerViewModel> ActiveWorkflows { get; } = new ObservableCollection<WorkflowDesignerViewModel>();

        public WorkflowDesignerViewModel SelectedWorkflow
        {
            get => m_selectedWorkflow;
            set => SetProperty(ref m_selectedWorkflow, value);
        }

        public WorkflowDesignerViewModel AddWorkflow()
        {
            var workflow = m_container.Resolve<WorkflowDesignerViewModel>();
            ActiveWorkflows.Add(workflow);
            // Selecting it makes the new workflow the target of later save, run and stop requests.
            SelectedWorkflow = workflow;
            return workflow;
        }

        public WorkflowDesignerViewModel AddWorkflow(string FileName)
        {
            // The designer is added and selected before the file is loaded into it.
            var workflow = AddWorkflow();
            workflow.LoadWorkflowFromFile(FileName);
            return workflow;
        }

        public void RemoveWorkflow(WorkflowDesignerViewModel Workflow)
        {
            ActiveWorkflows.Remove(Workflow);
        }

        private void NewWorkflow()
        {
            AddWorkflow();
        }

        private void OpenWorkflow(string FileName)
        {
            AddWorkflow(FileName);
        }

        private void SaveWorkflow()
        {
            // Execute is called without asking CanExecute first.
            SelectedWorkflow?.SaveWorkflowCommand.Execute(null);
        }

        private void RunWorkflow()
        {
            SelectedWorkflow?.RunWorkflowCommand.Execute(null);
        }

        private void StopWorkflow()
        {
            SelectedWorkflow?.StopWorkflowCommand.Execute(null);
        }

        private void RunAllWorkflows()
        {
            foreach (var workflow in ActiveWorkflows)
            {
                workflow.RunWorkflowCommand.Execute(null);
            }
        }
    }
}
