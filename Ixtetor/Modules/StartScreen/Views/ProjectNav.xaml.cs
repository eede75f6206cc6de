/*
 * Code-behind for the project navigation control. It accepts every Prism navigation request with
 * this instance and forwards clicks on recent-workflow buttons to the view model's quick-open
 * command.
 */
using MaterialDesignExtensions.Controls;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using Ixtetor.Modules.StartScreen.ViewModels;

namespace Ixtetor.Modules.StartScreen.Views
{
    /// <summary>
    /// Interaction logic for ProjectNav.xaml
    /// </summary>
    public partial class ProjectNav : UserControl, INavigationAware
    {
        private OpenFileDialog dialog = new OpenFileDialog();

        public ProjectNav()
        {
            InitializeComponent();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this existing instance for any navigation to this
            // view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
           
        }

        /// <summary>
        /// The clicked button's Tag is taken as the workflow file path, and the cast fails if
        /// DataContext is not a ProjectNavViewModel.
        /// </summary>
        private void RecentWorkflowButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((ProjectNavViewModel)DataContext).QuickOpenWorkflowCommand.Execute(((Button)sender).Tag.ToString());
        }
    }
}
