/*
 * Backs the header toolbar. Each command publishes an event on the Prism event aggregator, opens a
 * window or dialog, or routes to the workflow designer. Two constructor subscriptions keep the
 * availability flags current: navigation events set save, run and stop together, and
 * processing-status events then override run and stop. Open and add first check whether the
 * designer is the first active view of "mainContentFrame". If it is, they publish an event to it;
 * if not, they navigate there.
 */
using NodeNetwork.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Ixtetor.Event;
using Ixtetor.Modules.WorkflowDesigner.Views;
using Ixtetor.UI.Window;

namespace Ixtetor.Modules.ControlHeader.ViewModels
{
    public class UserConfigViewModel : BindableBase
    {
        private IEventAggregator m_eventBus;
        private IRegionManager m_regionManager;
        /// <summary>
        /// These are plain auto-properties, so setting them raises no change notification; the
        /// subscription handlers below raise PropertyChanged by hand after each update.
        /// </summary>
        public bool IsWorkflowRunning { get; set; }
        public ICommand AddWorkflowCommand { get; set; }
        public ICommand OpenWorkflowCommand { get; set; }
        public ICommand SaveCurrentWorkflowCommand { get; set; }
        public ICommand RunCurrentWorkflowCommand { get; set; }
        public DelegateCommand StopCurrentWorkflowCommand { get; }
        public ICommand RunAllWorkflowsCommand { get; set; }
        public ICommand ShowSettingsWindowCommand { get; set; }
        public ICommand ShowHelpWindowCommand { get; set; }
        public bool SaveAvailable { get; set; }
        public bool RunWorkflowAvailable { get; set; }
        public bool StopWorkflowAvailable { get; set; }

        /// <summary>
        /// The commands are built without a can-execute check, so availability reaches the view
        /// only through the flag properties.
        /// </summary>
        public UserConfigViewModel(IEventAggregator EventBus, IRegionManager RegionManager)
        {
            m_eventBus = EventBus;
            m_regionManager = RegionManager;

            AddWorkflowCommand = new DelegateCommand(AddWorkflow);
            OpenWorkflowCommand = new DelegateCommand(OpenWorkflow);
            SaveCurrentWorkflowCommand = new DelegateCommand(SaveCurrentWorkflow);
            RunAllWorkflowsCommand = new DelegateCommand(RunAllWorkflows);
            RunCurrentWorkflowCommand = new DelegateCommand(RunCurrentWorkflow);
            StopCurrentWorkflowCommand = new DelegateCommand(StopCurrentWorkflow);
            ShowHelpWindowCommand = new DelegateCommand(ShowHelpWindow);
            ShowSettingsWindowCommand = new DelegateCommand(ShowSettingsWindow);

            m_eventBus.GetEvent<ProcessingStatusEvent>().Subscribe((ProcessingState state) =>
            {
                // Only RunningWorkflow counts as running: it sets IsWorkflowRunning and Stop to
                // true and Run to false, and any other state gives the reverse. SaveAvailable
                // keeps the value the last navigation event gave it.
                IsWorkflowRunning = (state == ProcessingState.RunningWorkflow);
                StopWorkflowAvailable = (state == ProcessingState.RunningWorkflow);
                RunWorkflowAvailable = !IsWorkflowRunning;

                OnPropertyChanged(new PropertyChangedEventArgs("RunWorkflowAvailable"));
                OnPropertyChanged(new PropertyChangedEventArgs("StopWorkflowAvailable"));
                OnPropertyChanged(new PropertyChangedEventArgs("IsWorkflowRunning"));
            });

            m_eventBus.GetEvent<ViewNavigationEvent>().Subscribe((string viewName) =>
            {
                // This is an exact, case-sensitive name match. Reaching the designer turns save,
                // run and stop all on, including stop before anything runs, while any other view
                // name turns all three off.
                if (viewName == "WorkflowDesignerManagerView")
                {
                    SaveAvailable = true;
                    RunWorkflowAvailable = true;
                    StopWorkflowAvailable = true;
                }
                else
                {
                    SaveAvailable = false;
                    RunWorkflowAvailable = false;
                    StopWorkflowAvailable = false;
                }

                OnPropertyChanged(new PropertyChangedEventArgs("SaveAvailable"));
                OnPropertyChanged(new PropertyChangedEventArgs("RunWorkflowAvailable"));
                OnPropertyChanged(new PropertyChangedEventArgs("StopWorkflowAvailable"));
            });
        }

        private void ShowSettingsWindow()
        {
            SettingsWindow settingsWindow = new SettingsWindow();

            // The handler is attached before ShowDialog because that call blocks until the window
            // closes; releasing Escape inside the window then closes it.
            settingsWindow.KeyUp += (object o, System.Windows.Input.KeyEventArgs e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    settingsWindow.Close();
                }
            };

            settingsWindow.ShowDialog();
        }

        private void ShowHelpWindow()
        {
            // UseShellExecute lets the operating system open the address in the default browser
            // instead of trying to run it as a program.
            Process.Start(new ProcessStartInfo { FileName = "https://www.product-site.example/documentation", UseShellExecute = true });
        }

        private void RunCurrentWorkflow()
        {
            m_eventBus.GetEvent<RunWorkflowEvent>().Publish();
        }

        private void StopCurrentWorkflow()
        {
            m_eventBus.GetEvent<StopCurrentWorkflowEvent>().Publish();
        }

        private void RunAllWorkflows()
        {
            m_eventBus.GetEvent<RunAllWorkflowsEvent>().Publish();
        }

        private void SaveCurrentWorkflow()
        {
            // Save is checked here as well as through the bound flag, so the event is published
            // only after a navigation event has named the designer view.
            if (SaveAvailable)
            {
                m_eventBus.GetEvent<SaveWorkflowEvent>().Publish();
            }
        }

        private void OpenWorkflow()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.DefaultExt = "vrt";
            dialog.AddExtension = true;
            dialog.Filter = "Ixtetor Workflow|*.vrt";

            // ShowDialog returns a nullable bool, so comparing with true treats both a cancel
            // (false) and null as no choice.
            if (dialog.ShowDialog() == true)
            {
                // FirstOrDefault yields null when the region has no active view, so the type check
                // fails and the code navigates instead of publishing.
                if (m_regionManager.Regions["mainContentFrame"].ActiveViews.FirstOrDefault() is WorkflowDesignerManagerView)
                {
                    m_eventBus.GetEvent<OpenWorkflowEvent>().Publish(dialog.FileName);
                }
                else
                {
                    // The designer receives the path as the "filename" navigation parameter
                    // instead of through OpenWorkflowEvent, because it is not yet the active view.
                    m_regionManager.RequestNavigate("mainContentFrame", "WorkflowDesignerManagerView", new NavigationParameters { { "filename", dialog.FileName } });
                }
            }
        }

        private void AddWorkflow()
        {
            // This uses the same test as OpenWorkflow: an active designer gets NewWorkflowEvent,
            // and otherwise the app navigates to the designer without parameters.
            if(m_regionManager.Regions["mainContentFrame"].ActiveViews.FirstOrDefault() is WorkflowDesignerManagerView)
            {
                m_eventBus.GetEvent<NewWorkflowEvent>().Publish();
            }
            else
            {
                m_regionManager.RequestNavigate("mainContentFrame", "WorkflowDesignerManagerView");
            }
        }
    }
}
