/*
 * Base visual for workflow nodes, built on Nodify's Node. The constructor creates the view model
 * from a given type, gives it a fresh ID, makes it the DataContext and shows its icon as content.
 * Double-clicking a node opens its PropertyPage in a Material Design dialog host. Subclasses pass
 * their view model type and may replace Content afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MaterialDesignThemes.Wpf;
using Nodify;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Components.ViewModel;
using Ixtetor.Modules.WorkflowDesigner.ViewModels;
using Ixtetor.UI.Forms;

namespace Ixtetor.Components.View
{
    public class IxtetorComponent : Nodify.Node
    {
        private WorkflowDesignerViewModel workflowViewModel;
        /// <summary>
        /// Hides the base member of the same name and is separate from the view model's ID, which
        /// is the only ID the constructor sets.
        /// </summary>
        public new string ID { get; set; }

        protected ComponentViewModel VM { get; set; }

        /// <summary>
        /// Each node gets its own PropertyPage instance, shown by the double-click handler.
        /// </summary>
        protected PropertyPage PropertyPage { get; set; } = new PropertyPage();
        public Point Coordinates { get; set; }

        public string ComponentType { get; set; }

        public ComponentConfiguration Configuration { get; set; }
        /// <summary>
        /// Hides the base Location; only code in this assembly can set it.
        /// </summary>
        public new Point Location { get; internal set; }
        public WorkflowDesignerViewModel Graph
        {
            get
            {
                return workflowViewModel;
            }
            set { workflowViewModel = value; }
        }

        public IxtetorComponent(Type ViewModelType)
        {
            // Activator needs a public parameterless constructor; a type not deriving from
            // ComponentViewModel leaves VM, DataContext and the double-click handler unset.
            if (Activator.CreateInstance(ViewModelType) is ComponentViewModel viewModel)
            {
                this.VM = viewModel;
                viewModel.ID = Guid.NewGuid().ToString();
                DataContext = viewModel;

                MouseDoubleClick += IxtetorComponent_MouseDoubleClick;

                var titleBinding = new Binding("Title")
                {
                    Mode = BindingMode.TwoWay,
                    Source = viewModel
                };

                var titleTextBox = new TextBox();
                titleTextBox.SetBinding(TextBox.TextProperty, titleBinding);

                var contentStackPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
                contentStackPanel.Children.Add(new PackIcon()
                {
                    Kind = viewModel.IconKind,
                    Height = 18,
                    Width = 18,
                    Margin = new System.Windows.Thickness(4)
                });

                contentStackPanel.Children.Add(titleTextBox);

                Content = new PackIcon()
                {
                    Kind = viewModel.IconKind,
                    Height = 18,
                    Width = 18,
                    Margin = new System.Windows.Thickness(4)
                };
            }
        }
        private void IxtetorComponent_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Passing this node lets DialogHostEx find the dialog host enclosing it.
            MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(PropertyPage, this);
        }
    }
}
