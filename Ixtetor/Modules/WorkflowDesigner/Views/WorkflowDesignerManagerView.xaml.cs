/*
 * Runs the tabbed workflow designer, where a trailing tab named "+" works as an add button.
 * Selecting that tab renames it to a new workflow and appends a fresh "+" tab through the view
 * model. Each selection change also hands the selected tab's view model to the hosted designer as
 * its DataContext. Navigation adds a workflow, passing a "filename" parameter when one is present,
 * then publishes a navigation event for the header. Every handler casts DataContext to
 * WorkflowDesignerManagerViewModel, so that binding must exist before any of them run.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Ixtetor.Event;
using Ixtetor.Modules.WorkflowDesigner.ViewModels;
using Ixtetor.Services.Workflow;

namespace Ixtetor.Modules.WorkflowDesigner.Views
{
    /// <summary>
    /// Interaction logic for WorkflowDesignerManagerView.xaml
    /// </summary>
    public partial class WorkflowDesignerManagerView : UserControl,INavigationAware
    {
        

        public WorkflowDesignerManagerView()
        {
            InitializeComponent();
            // The subscription has to follow InitializeComponent, because workflowTabs exists only
            // after the XAML is loaded.
            this.workflowTabs.SelectionChanged += WorkflowTabs_SelectionChanged;
        }

        


        private void WorkflowTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors nested inside tab content, and this check
            // drops those events.
            if (e.Source is TabControl)
            {
                ObservableCollection<WorkflowDesignerViewModel> tabs = ((WorkflowDesignerManagerViewModel)DataContext).ActiveWorkflows;
                
                if(tabs.Any())
                {
                    int selectedIndex = this.workflowTabs.SelectedIndex;
                    // For example, with three tabs the plus position is 2, so selecting index 2
                    // converts that tab only if it is named "+".
                    var plusPosition = tabs.Count - 1;

                    // The last tab acts as the + tab, unless it is also the first one or is a workflow
                    if (selectedIndex != 0 && selectedIndex == plusPosition && tabs.Last().Workflow.WorkflowName == "+")
                    {
                        var lastTab = tabs.Last();

                        //We need to convert this last tab into a new Tab
                        ConvertPlusToNewTab(lastTab);
                    }


                    // SelectedContent is a WorkflowDesigner only when the selected tab's content
                    // is a designer, so other content is left as it is.
                    if (this.workflowTabs.SelectedContent is WorkflowDesigner workflowDesigner)
                    {
                        // Binds the designer to the selected tab's view model.
                        workflowDesigner.DataContext = tabs[selectedIndex];
                    }
                }

                
            }


        }

        private void ConvertPlusToNewTab(WorkflowDesignerViewModel tab)
        {
            tab.Workflow.WorkflowName = "New Workflow";
            AddNewPlusButton();
            // Adding the + tab selects it; the converted tab stays the selected one.
            ((WorkflowDesignerManagerViewModel)DataContext).SelectedWorkflow = tab;
        }

        private void AddNewPlusButton()
        {
            WorkflowDesignerViewModel tab = ((WorkflowDesignerManagerViewModel)DataContext).AddWorkflow();
            // AddWorkflow returns the view model it just added, and renaming it to "+" makes it
            // the new trailing add tab.
            tab.Workflow.WorkflowName = "+";
        }




      
        #region Navigation

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false tells Prism to create a new view for each navigation instead of
            // reusing this one.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without a "filename" parameter, a blank workflow is added instead.
            if (navigationContext.Parameters.ContainsKey("filename"))
            {
                var filename = navigationContext.Parameters["filename"].ToString();

                ((WorkflowDesignerManagerViewModel)DataContext).AddWorkflow(filename);

            }
            else
            {
                ((WorkflowDesignerManagerViewModel)DataContext).AddWorkflow();
            }

            //Send the message to HeaderContext that it changed, this is used to differentiate the toolbar in header context
            if (((App)System.Windows.Application.Current).Container.Resolve(typeof(IEventAggregator)) is IEventAggregator eventAggregator)
            {
                eventAggregator.GetEvent<ViewNavigationEvent>().Publish("WorkflowDesignerManagerView");
            }
        }
        #endregion

        private void CloseIcon_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((WorkflowDesignerManagerViewModel)DataContext).RemoveWorkflow(((MaterialDesignThemes.Wpf.PackIcon)sender).Tag as WorkflowDesignerViewModel);
        }

        private void AddWorkflowButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((WorkflowDesignerManagerViewModel)DataContext).AddWorkflow();

        }
    }
}
