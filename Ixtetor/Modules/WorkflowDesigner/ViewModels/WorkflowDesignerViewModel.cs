/*
 * Keeps a node-canvas workflow designer in step with its Workflow model, runs the workflow and
 * saves or loads it as a file. The constructor wires DynamicData subscriptions so that canvas
 * edits reach Workflow's Activities, Connections and ActivityLocations and set IsWorkflowDirty.
 * New activities go into Workflow first and then onto the canvas through AddActivityToModel;
 * loading builds every node before any connection. Full runs go through a BackgroundWorker whose
 * engine log lines land in a shared console buffer, while previews refresh data fields on
 * connection changes and node property updates. Both save paths copy canvas positions into
 * ActivityLocations before writing the file.
 */
using DynamicData;
using Microsoft.Win32;
using NodeNetwork.ViewModels;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Ixtetor.Common.Core.Workflow;
using Ixtetor.Common.Core.Logging;
using Ixtetor.Common.Extension;
using Ixtetor.Event;
using Ixtetor.Node;
using Ixtetor.Services;
using Ixtetor.Services.Workflow;
using Microsoft.AppCenter.Analytics;
using InputMode = Ixtetor.Common.Core.Workflow.InputMode;

namespace Ixtetor.Modules.WorkflowDesigner.ViewModels
{
    /// <summary>
    /// Keeps the NodeNetwork canvas and the Workflow back-end in step. Node and connection changes
    /// on the canvas are copied into Workflow through the subscriptions set up in the constructor.
    /// NetworkNodes mirrors NodeNetwork.Nodes so lookups can use IxtetorNodeViewModel directly.
    /// </summary>
    public class WorkflowDesignerViewModel : ObservableObject
    {
        #region members
        /// <summary>
        /// Runs the full workflow off the UI thread. RunWorkflow checks IsBusy, so only one run
        /// goes at a time.
        /// </summary>
        BackgroundWorker m_engineWorker;
        BackgroundWorker m_enginePreviewWorker;
        /// <summary>
        /// Created in the constructor with a zero due time, so its first callback comes at once and
        /// then every 10 seconds on a thread-pool thread.
        /// </summary>
        Timer m_saveTimer;
        /// <summary>
        /// Context of the latest run. RunEngineWorker sets it before starting the engine so
        /// StopWorkflow can reach it. It is not cleared when the run ends.
        /// </summary>
        WorkflowExecutionContext m_currentExecutionContext;

        readonly IRegionManager m_regionManager;
        readonly IWorkflowService m_workflowService;
        readonly SettingsService m_settingsService;
        readonly IEventAggregator m_eventBus;

        /// <summary>
        /// Position of the most recently placed node. AddActivity puts the next node 50 right and
        /// 50 down from it, so with no loaded nodes the first added node lands at (100, 100).
        /// </summary>
        private Point m_lastActivityPoint = new Point(50, 50);
        /// <summary>
        /// Shared by the engine's log handler on the worker thread and by the UI-side clear and
        /// read paths. Each access locks this object.
        /// </summary>
        private StringBuilder m_consoleContent = new StringBuilder();
        #endregion

        #region constructors
        /// <summary>
        /// Only creates a named Workflow. Services, timer, workers, commands and canvas
        /// subscriptions are left unset, so the commands are null on an instance built this way.
        /// </summary>
        public WorkflowDesignerViewModel()
        {
            Workflow = new Workflow()
            {
                WorkflowName = "New Workflow",
            };
        }

        public WorkflowDesignerViewModel(
            IWorkflowService WorkflowService,
            IRegionManager RegionManager,
            SettingsService SettingsService,
            IEventAggregator EventBus,
            IWorkflowLoggingService LoggingService)
        {
            m_regionManager = RegionManager;
            m_workflowService = WorkflowService;
            m_settingsService = SettingsService;
            m_eventBus = EventBus;

            // Due time zero and a 10-second period drive OnSaveTimeExpired.
            m_saveTimer = new Timer(OnSaveTimeExpired, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(10));

            m_engineWorker = new BackgroundWorker();
            m_engineWorker.DoWork += RunEngineWorker;
            m_engineWorker.WorkerReportsProgress = true;

            // Set up with the same DoWork handler and progress reporting as m_engineWorker, but it
            // gets no cancellation support and no completion handler.
            m_enginePreviewWorker = new BackgroundWorker();
            m_enginePreviewWorker.DoWork += RunEngineWorker;
            m_enginePreviewWorker.WorkerReportsProgress = true;


            // Cancellation support is enabled here. StopWorkflow stops a run through the execution
            // context instead.
            m_engineWorker.WorkerSupportsCancellation = true;
            // BackgroundWorker raises RunWorkerCompleted even when DoWork throws, so Idle is
            // published even if the engine's own completion callback never runs.
            m_engineWorker.RunWorkerCompleted += (sender, args) =>
            {
                m_eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.Idle);
            };

            // start with a new workflow
            Workflow = m_workflowService.CreateNewWorkflow();
            // Gives SaveWorkflow a WorkflowFile to test from the start. Created and LastModified
            // are both the construction time.
            WorkflowFile = new WorkflowFile()
            {
                Workflow = Workflow,
                Created = DateTimeOffset.Now,
                LastModified = DateTimeOffset.Now,
                FileVersion = "1.0.0",
            };

            // The save-as command takes the target FileInfo from its parameter, and the
            // add-activity command takes the registered activity type key as a string.
            SaveAsWorkflowCommand = new Ixtetor.Node.DelegateCommand<FileInfo>(SaveAsWorkflow, null);
            SaveWorkflowCommand = new Prism.Commands.DelegateCommand(SaveWorkflow);
            ExitCommand = new Ixtetor.Node.DelegateCommand(ExitDesigner, null);
            AddActivityCommand = new Ixtetor.Node.DelegateCommand<string>(AddActivity, null);
            RunWorkflowCommand = new Prism.Commands.DelegateCommand(RunWorkflow);
            StopWorkflowCommand = new Prism.Commands.DelegateCommand(StopWorkflow);

            // track when connections are added, so we can match them to the workflow back-end
            NodeNetwork.Connections.Connect().OnItemAdded(c =>
            {
                // Fires for connections the user draws and for those AddConnectionToModel adds
                // while loading a file.
                UpdateWorkflowConnection(c);
            }).Subscribe();

            // track when connections are removed, so we can match them to the Workflow back-end
            NodeNetwork.Connections.Connect().OnItemRemoved(c =>
            {
                RemoveWorkflowConnection(c);
            }).Subscribe();

            // track when nodes are removed, so we can match them to the Workflow back-end
            NodeNetwork.Nodes.Connect().OnItemRemoved(n =>
            {
                // RemoveNode takes NodeViewModel, so any node type arrives here. Only
                // IxtetorNodeViewModel instances change the back-end.
                RemoveNode(n);
            }).Subscribe();

            // track when nodes are added so we can incidate the Workflow needs saved
            NodeNetwork.Nodes.Connect().OnItemAdded(n =>
            {
                // Fires for both AddActivity and file loading. LoadWorkflowFromFile clears the
                // flag again once it has finished adding nodes.
                IsWorkflowDirty = true;
            }).Subscribe();

            m_eventBus.GetEvent<ToggleWorkflowConsoleEvent>().Subscribe(() =>
            {
                // These are plain auto-properties, so change notification has to be raised by hand
                // after each update.
                ConsoleVisible = !ConsoleVisible;
                OnPropertyChanged(nameof(ConsoleVisible));
            });
            m_eventBus.GetEvent<ClearWorkflowConsoleEvent>().Subscribe(() =>
            {
                // Taking the lock stops the clear from interleaving with an append made by the
                // engine on the worker thread.
                lock (m_consoleContent) m_consoleContent.Clear();
                OnPropertyChanged(nameof(ConsoleContent));
            });
        }
        #endregion

        #region commands
        public Ixtetor.Node.DelegateCommand<string> AddActivityCommand { get; }
        public Ixtetor.Node.DelegateCommand<FileInfo> SaveAsWorkflowCommand { get; }
        public ICommand SaveWorkflowCommand { get; }
        public ICommand ExitCommand { get; }
        public ICommand RunWorkflowCommand { get; }
        public ICommand StopWorkflowCommand { get; }
        #endregion

        #region properties
        /// <summary>
        /// True from the start of RunEngineWorker until the engine's completion callback. It raises
        /// no change notification.
        /// </summary>
        public bool IsWorkflowRunning { get; set; }

        /// <summary>
        /// Set by every canvas edit and by AddActivity. Cleared after a successful save and at the
        /// end of a load.
        /// </summary>
        public bool IsWorkflowDirty { get; set; }

        public bool ConsoleVisible { get; set; } = false;

        public NetworkViewModel NodeNetwork { get; set; } = new NetworkViewModel();

        /// <summary>
        /// Only AddActivityToModel adds to this list. Connection lookups search it by port
        /// reference, and save lookups search it by activity Id.
        /// </summary>
        public List<IxtetorNodeViewModel> NetworkNodes { get; private set; } = new List<IxtetorNodeViewModel>();

        // The engine writes the console on its worker thread, so every use of it takes its lock.
        public string ConsoleContent
        {
            get { lock (m_consoleContent) return m_consoleContent.ToString(); }
        }

        public Workflow Workflow { get; set; }

        public WorkflowFile WorkflowFile { get; private set; }
        #endregion

        #region methods
        /// <summary>
        /// The sender must be an IxtetorNodeViewModel. The preview runs synchronously on the UI
        /// dispatcher thread through Invoke, starting from that node's activity.
        /// </summary>
        private void Activity_OnDataFieldsChanged(object sender, List<DataField> e)
        {
            var activity = (sender as IxtetorNodeViewModel).Activity;
            Application.Current.Dispatcher.Invoke((Action)delegate {
                RunEnginePreviewWorker(this, new DoWorkEventArgs(activity));
            });
        }

        /// <summary>
        /// m_saveTimer calls this on a thread-pool thread. It only reads IsWorkflowDirty and
        /// WorkflowFile.HasBeenSaved.
        /// </summary>
        private void OnSaveTimeExpired(object state)
        {
            if (IsWorkflowDirty)
            {
                if(WorkflowFile.HasBeenSaved)
                {
                }
            }
        }

        private void RemoveNode(NodeViewModel RemovedNode)
        {
            // Any other node type skips the back-end cleanup but still marks the workflow dirty.
            IxtetorNodeViewModel node = RemovedNode as IxtetorNodeViewModel;
            if (node != null)
            {
                var existingNode = Workflow.Activities.FirstOrDefault(a => a.Id == node.Id);

                if (existingNode != null)
                {
                    // The activity is removed by the node's Activity reference, while the links
                    // and the stored location are matched by Id.
                    Workflow.Activities.Remove(node.Activity);
                    // Drops the links in both directions, so a node removed from the middle of a
                    // chain takes both its incoming and outgoing links with it.
                    Workflow.Connections.RemoveAll(c => c.Target.Id == existingNode.Id || c.Source.Id == existingNode.Id);
                    Workflow.ActivityLocations.Remove(existingNode.Id);

                    // Unhooks the handler so the removed node can no longer trigger previews.
                    node.OnPropertiesUpdated -= Activity_OnDataFieldsChanged;
                }
            }

            IsWorkflowDirty = true;
        }

        /// <summary>
        /// The owning node is found by the port itself.
        /// Back-end links are keyed by the node pair, not the port. A second canvas connection
        /// between the same two nodes adds no second link, but it still refreshes the preview.
        /// </summary>
        private void UpdateWorkflowConnection(ConnectionViewModel c)
        {
            // Ports are compared by reference across each node's Inputs and Outputs. A connection
            // whose port belongs to no node in NetworkNodes leaves the model unchanged.
            var targetViewModel = NetworkNodes.FirstOrDefault(n => n.Inputs.Items.Any(x => x == c.Input));
            var sourceViewModel = NetworkNodes.FirstOrDefault(n => n.Outputs.Items.Any(x => x == c.Output));
            if (targetViewModel != null && sourceViewModel != null)
            {
                var existing = Workflow.Connections.FirstOrDefault(x => x.Target.Id == targetViewModel.Id && x.Source.Id == sourceViewModel.Id);
                if (existing == null)
                {
                    var sourceActivity = Workflow.Activities.FirstOrDefault(a => a.Id == sourceViewModel.Id);
                    var targetActivity = Workflow.Activities.FirstOrDefault(a => a.Id == targetViewModel.Id);
                    if (sourceActivity != null && targetActivity != null)
                    {
                        Workflow.Connections.Add(new ActivityLink()
                        {
                            Source = sourceActivity,
                            Target = targetActivity,
                        });
                    }
                }

                // The preview runs synchronously on the calling thread and starts from the source
                // activity.
                RunEnginePreviewWorker(this, new DoWorkEventArgs(sourceViewModel.Activity));
            }

            // Set even when no matching nodes were found.
            IsWorkflowDirty = true;
        }

        private void RemoveWorkflowConnection(ConnectionViewModel c)
        {
            var targetViewModel = NetworkNodes.FirstOrDefault(n => n.Inputs.Items.Any(x => x == c.Input));
            var sourceViewModel = NetworkNodes.FirstOrDefault(n => n.Outputs.Items.Any(x => x == c.Output));
            if (targetViewModel != null && sourceViewModel != null)
            {
                // Links are kept one per node pair. Deleting either of two canvas connections
                // between the same nodes therefore removes that single link.
                var existing = Workflow.Connections.FirstOrDefault(x => x.Target.Id == targetViewModel.Id && x.Source.Id == sourceViewModel.Id);
                if (existing != null)
                {
                    Workflow.Connections.Remove(existing);
                }
            }

            IsWorkflowDirty = true;
        }

        /// <summary>
        /// Runs on the worker thread. Workflow.Reset is called before each run, so every run starts
        /// from a reset workflow.
        /// </summary>
        private void RunEngineWorker(object sender, DoWorkEventArgs e)
        {
            Workflow.Reset();

            IsWorkflowRunning = true;

            using (WorkflowEngine Engine = new WorkflowEngine())
            {
                Engine.OnEngineLogEvent += (o, args) =>
                {
                    // Each log line takes the form "timestamp | activity name | level description
                    // | message". The timestamp uses the general "G" date format.
                    lock (m_consoleContent) m_consoleContent.Append($"{args.Timestamp.ToString("G")} | {args.ActivityName} | {args.Level.GetDescription()} | {args.Message}\n");
                    // Raised from the worker thread after the lock is released.
                    OnPropertyChanged(nameof(ConsoleContent));
                };

                // A fresh context is created for each run and stored before the engine starts, so
                // StopWorkflow can reach it.
                m_currentExecutionContext = new WorkflowExecutionContext(Workflow);
                Engine.RunWorkflow(Workflow, onExecutionCompleted: (context) =>
                {
                    m_eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.Idle);
                    m_eventBus.GetEvent<WorkflowExecutionCompletedEvent>().Publish(context);
                    IsWorkflowRunning = false;
                }, m_currentExecutionContext);
            }
        }

        /// <summary>
        /// The activity to refresh from comes in through e.Argument. Anything that is not an
        /// IActivity reaches the engine as null.
        /// </summary>
        private void RunEnginePreviewWorker(object sender, DoWorkEventArgs e)
        {
            m_eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.ValidatingWorkflow);

            using (WorkflowEngine Engine = new WorkflowEngine())
            {
                Engine.RefreshWorkflowDataFields(Workflow, e.Argument as IActivity, onFinished: () => {
                    // Idle is published only when the engine calls onFinished.
                    m_eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.Idle);
                });
            }
        }

        private void ExitDesigner()
        {

        }

        private void RunWorkflow()
        {
            // A click while a run is active does nothing, and no status is published for it.
            if (m_engineWorker.IsBusy != true)
            {
                m_eventBus.GetEvent<ProcessingStatusEvent>().Publish(ProcessingState.RunningWorkflow);

                // Start the asynchronous operation.
                m_engineWorker.RunWorkerAsync();
            }
        }

        private void StopWorkflow()
        {
            // Acts only while the worker is busy and a context exists. It asks the context to stop
            // and does not call CancelAsync.
            if (m_engineWorker.IsBusy && m_currentExecutionContext != null)
            {
                m_currentExecutionContext.StopExecution();
            }
        }

        private void SaveAsWorkflow(FileInfo File)
        {
            if (File != null)
            {
                // FileName takes only the name part of the FileInfo, without its directory.
                // SaveWorkflow stores the full dialog path.
                WorkflowFile newWorkflowFile = new WorkflowFile()
                {
                    Workflow = Workflow,
                    Created = DateTimeOffset.Now,
                    LastModified = DateTimeOffset.Now,
                    FileName = File.Name,
                    FileVersion = "1.0.0",
                };

                // Positions are written into the shared Workflow before the file is written.
                SaveNodePositions(newWorkflowFile);
                WorkflowFile.Save(newWorkflowFile, File);
                WorkflowFile = newWorkflowFile;

                // This path does not add the file to the recent workflows list.
                IsWorkflowDirty = false;
            }
        }

        public void LoadWorkflowFromFile(string filename)
        {
            var random = new Random();
            // Workflow is replaced by the loaded one before any nodes are built. Node and
            // connection lookups below therefore see the file's activities and links.
            WorkflowFile = WorkflowFile.Load(new FileInfo(filename));
            Workflow = WorkflowFile.Workflow;
            foreach (var workflowActivity in WorkflowFile.Workflow.Activities)
            {
                // FirstOrDefault on a dictionary returns a default pair with a null Value when
                // nothing matches. That is why location.Value is tested rather than location.
                var location = Workflow.ActivityLocations.FirstOrDefault(a => a.Value.ActivityId == workflowActivity.Id);
                // Each coordinate falls in 0 to 499. The value is replaced when the file has a
                // stored location for this activity.
                var position = new Point(random.Next(500), random.Next(500));

                if (location.Value != null)
                {
                    position = new Point(location.Value.Location.X, location.Value.Location.Y);
                }

                // AddActivityToModel only builds the canvas node, so the loaded activity is not
                // added to Workflow a second time.
                AddActivityToModel(workflowActivity, position);
            }

            foreach (var workflowConnection in WorkflowFile.Workflow.Connections)
            {
                // Each canvas connection fires UpdateWorkflowConnection. That handler finds the
                // loaded link already present and only runs a preview.
                AddConnectionToModel(WorkflowFile.Workflow.Activities.FirstOrDefault(a => a.Id == workflowConnection.Source.Id),
                                    WorkflowFile.Workflow.Activities.FirstOrDefault(a => a.Id == workflowConnection.Target.Id));
            }

            OnPropertyChanged(nameof(Workflow));

            // The recent list is keyed by file name, so reopening a listed file leaves the
            // settings untouched.
            if (m_settingsService.GetSettings().RecentWorkflows.All(w => w.FileName != filename))
            {
                m_settingsService.GetSettings().AddRecentWorkflow(this.Workflow, filename);
                m_settingsService.SaveSettings();
            }

            // Must come last, because the node-added subscription set the flag while the nodes
            // were being built.
            IsWorkflowDirty = false;
        }

        private void AddActivity(string ActivityType)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    { "ActivityType", ActivityType}
                };
            // Records an analytics event carrying the chosen activity type.
            Analytics.TrackEvent("Activity_Added", properties);

            // this should be fine as we only resolve it if it is registered
            var type = m_workflowService.GetRegisteredActivityTypes()[ActivityType];

            // The registered type must have a public parameterless constructor and implement
            // IActivity.
            var activity = (IActivity)Activator.CreateInstance(type);
            // A fresh GUID string becomes the key for the node, its port names, its links and its
            // stored location.
            activity.Id = Guid.NewGuid().ToString();

            Workflow.Activities.Add(activity);
            // The stored location starts at (300, 400), apart from the canvas position.
            // SaveNodePositions replaces it with the node's canvas position at save time.
            Workflow.ActivityLocations.Add(activity.Id, new ActivityLocation()
            {
                ActivityId = activity.Id,
                Location = new System.Drawing.Point(300, 400)
            });

            // If the last node sits at (150, 150), the new node is placed at (200, 200).
            AddActivityToModel(activity, new Point(m_lastActivityPoint.X + 50, m_lastActivityPoint.Y + 50));
            IsWorkflowDirty = true;
        }

        /// <summary>
        /// Port Ids follow the node Id. For node "abc" the inputs are "abc" and "abc_INPUT_2", and
        /// the outputs are "abc_OUTPUT_1" and "abc_OUTPUT_2". Output modes other than SimpleOutput
        /// and DualOutput get no output port. Outputs carry these names; they are found by reference.
        /// </summary>
        private void AddActivityToModel(IActivity Activity, Point Location)
        {
            // Current settings are handed to the activity before its node is built.
            Activity.SetSettings(m_settingsService.GetSettings());

            // generate a Node view model for the designer using the acivity properties
            var Node = new IxtetorNodeViewModel();
            Node.Name = Activity.ActivityType;
            Node.Id = Activity.Id;
            Node.Position = Location;
            Node.Activity = Activity;
            // Loaded and added nodes both move the anchor that AddActivity offsets from.
            m_lastActivityPoint = Node.Position;

            // track when data fields have changed, so we can update the model if needed
            Node.OnPropertiesUpdated += Activity_OnDataFieldsChanged;

            if (Activity.InputMode == InputMode.SingleInput || Activity.InputMode == InputMode.DualInput)
            {
                var input1 = new IxtetorNodeInputViewModel
                {
                    Name = Node.Id + "_INPUT_1",
                    Id = Node.Id,
                };
                Node.Inputs.Add(input1);
            }

            if (Activity.InputMode == InputMode.DualInput)
            {
                var input2 = new IxtetorNodeInputViewModel
                {
                    Name = Node.Id + "_INPUT_2",
                    Id = Node.Id + "_INPUT_2",
                };
                Node.Inputs.Add(input2);
            }

            if (Activity.OutputMode == OutputMode.SimpleOutput || Activity.OutputMode == OutputMode.DualOutput)
            {
                var output1 = new NodeOutputViewModel
                {
                    Name = Node.Id + "_OUTPUT_1"
                };
                Node.Outputs.Add(output1);
            }

            if (Activity.OutputMode == OutputMode.DualOutput)
            {
                var output2 = new NodeOutputViewModel
                {
                    Name = Node.Id + "_OUTPUT_2"
                };
                Node.Outputs.Add(output2);
            }

            // Both collections must hold the node before any connection reaches it, because
            // UpdateWorkflowConnection and AddConnectionToModel look nodes up in NetworkNodes.
            NodeNetwork.Nodes.Add(Node);
            NetworkNodes.Add(Node);

            OnPropertyChanged(nameof(NodeNetwork));
        }

        /// <summary>
        /// Ports are picked by order, not read from the file. The link uses the first unconnected
        /// input on the target and the first unconnected output on the source, else its first
        /// output, which takes any number of links. Adding it fires
        /// UpdateWorkflowConnection, which finds the back-end link already present and only runs a
        /// preview.
        /// </summary>
        private void AddConnectionToModel(IActivity Source, IActivity Target)
        {
            var sourceNode = NetworkNodes.FirstOrDefault(n => n.Id == Source.Id);
            var targetNode = NetworkNodes.FirstOrDefault(n => n.Id == Target.Id);

            // An activity whose output mode gets no port has no outputs. Its links appear only in
            // the back-end, never on the canvas.
            if (sourceNode.Outputs.Count > 0 && targetNode.Inputs.Count > 0)
            {
                // For a DualInput target whose first input is already taken, the second is used.
                // If both are taken, no canvas connection is added.
                var input = targetNode.Inputs.Items.FirstOrDefault(i => i.Connections.Count == 0);
                if (input != null)
                {
                    var output = sourceNode.Outputs.Items.FirstOrDefault(o => o.Connections.Count == 0) ?? sourceNode.Outputs.Items.First();
                    NodeNetwork.Connections.Add(new ConnectionViewModel(NodeNetwork, input, output));
                }
            }
        }

        /// <summary>
        /// Synchronized locks on the instance for the whole method, so two saves cannot overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SaveWorkflow()
        {
            // The in-place save writes to AbsoluteFileName and keeps the original Created time.
            if (WorkflowFile != null && WorkflowFile.HasBeenSaved)
            {
                WorkflowFile.Workflow = this.Workflow;
                WorkflowFile.LastModified = DateTimeOffset.Now;

                SaveNodePositions(WorkflowFile);

                WorkflowFile.Save(WorkflowFile, new FileInfo(WorkflowFile.AbsoluteFileName));
                IsWorkflowDirty = false;
            }
            else
            {
                // Shows a modal dialog, so this branch needs to run on the UI thread.
                SaveFileDialog sfd = new SaveFileDialog();

                sfd.AddExtension = false;
                sfd.DefaultExt = "vrt";
                sfd.Filter = "Ixtetor Workflow | *.vrt";

                if (sfd.ShowDialog() == true && !String.IsNullOrEmpty(sfd.FileName))
                {
                    FileInfo newFile = new FileInfo(sfd.FileName);
                    var newWorkflowFile = new WorkflowFile()
                    {
                        Workflow = this.Workflow,
                        LastModified = DateTimeOffset.Now,
                        Created = DateTimeOffset.Now,
                        FileName = sfd.FileName,
                        FileVersion = "1.0.0",
                    };

                    SaveNodePositions(newWorkflowFile);
                    WorkflowFile.Save(newWorkflowFile, newFile);
                    // The new record replaces the current one, so the next save takes the in-place
                    // branch if HasBeenSaved now reports true.
                    WorkflowFile = newWorkflowFile;
                    IsWorkflowDirty = false;

                    // Adds the file to the recent list the same way a load does.
                    if (m_settingsService.GetSettings().RecentWorkflows.All(w => w.FileName != sfd.FileName))
                    {
                        m_settingsService.GetSettings().AddRecentWorkflow(this.Workflow, sfd.FileName);
                        m_settingsService.SaveSettings();
                    }
                }
            }
        }

        /// <summary>
        /// In both save paths file.Workflow is this.Workflow, so the positions are written into the
        /// live model. Each activity needs a matching node in NetworkNodes.
        /// </summary>
        private void SaveNodePositions(WorkflowFile file)
        {
            foreach (var workflowActivity in file.Workflow.Activities)
            {
                var networkNode = NetworkNodes.FirstOrDefault(a => a.Activity.Id == workflowActivity.Id);

                if (!file.Workflow.ActivityLocations.ContainsKey(workflowActivity.Id))
                {
                    file.Workflow.ActivityLocations.Add(workflowActivity.Id, new ActivityLocation()
                    {
                        ActivityId = workflowActivity.Id,
                        Location = new System.Drawing.Point((int)networkNode.Position.X, (int)networkNode.Position.Y)
                    });
                }
                else
                {
                    KeyValuePair<string, ActivityLocation> location = file.Workflow.ActivityLocations.FirstOrDefault(a => a.Value.ActivityId == workflowActivity.Id);
                    // This compiles only because ActivityLocation is a reference type, so the
                    // assignment changes the stored object in place.
                    location.Value.Location = new System.Drawing.Point((int)networkNode.Position.X, (int)networkNode.Position.Y);
                }
            }
        }
        #endregion
    }
}
