/*
 * Code-behind of a single workflow designer. It fills the toolbox with one fresh instance of every
 * registered activity type. On a double click on the canvas, it shows the property view of the
 * first selected node in the dialog host named RootDialog.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Modules.WorkflowDesigner.ViewModels;
using Ixtetor.Node;
using Ixtetor.Services.Activity;
using Ixtetor.Services.Workflow;
using Ixtetor.UI.Forms;
using MaterialDesignThemes.Wpf;
using Prism.Ioc;

namespace Ixtetor.Modules.WorkflowDesigner.Views
{
    /// <summary>
    /// One workflow's designer: the toolbox, the canvas and the console. A double click on a node
    /// opens its activity's property view.
    /// </summary>
    public partial class WorkflowDesigner : UserControl
    {
        public WorkflowDesigner()
        {
            InitializeComponent();
            var workflowService = ((App)Application.Current).Container.Resolve<IWorkflowService>();
            // Each instance comes from the type's public parameterless constructor, so every
            // registered activity type needs one or this line throws.
            toolbox.ItemsSource = workflowService.GetRegisteredActivityTypes().Values
                .Select(t => (IActivity)System.Activator.CreateInstance(t)).ToList();
        }

        private void NetworkView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only the first selected node counts, and nothing happens when no node is selected or
            // the node is not an IxtetorNodeViewModel.
            if ((DataContext as WorkflowDesignerViewModel)?.NodeNetwork.SelectedNodes.Items.FirstOrDefault() is IxtetorNodeViewModel node)
            {
                var pageService = ((App)Application.Current).Container.Resolve<ActivityPropertyPageService>();
                DialogHost.Show(new PropertyPage(pageService.GetPropertyView(node.Activity)), "RootDialog");
            }
        }
    }
}
