using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Microsoft.AppCenter.Crashes;
using Ixtetor.Common.Core;
using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Logging;
using Ixtetor.Common.DataBlock;

namespace Ixtetor.Common.Core.Workflow
{
    /// <summary>
    /// Represents the engine for Workflow execution
    /// </summary>
    public class WorkflowEngine : IDisposable
    {
        private WorkflowExecutionContext m_context;
        private CancellationTokenSource m_cancelTokenSource;

        private EventHandler CancelEventHandler;

        private readonly Dictionary<IActivity, IDataflowBlock> m_nodes = new();
        private readonly Dictionary<IActivity, UnifierBlock<IEnumerable<DataRecord>>> m_joinNodes = new();
        private readonly Dictionary<IActivity, IPropagatorBlock<List<DataField>, List<DataField>>> m_previewNodes = new();

        public WorkflowEngine()
        {
            CancelEventHandler = (sender, args) =>
            {
                // Cancel the workflow
                HaltWorkflow();
            };
        }

        public WorkflowExecutionContext RunWorkflow(Workflow Workflow, Action<WorkflowExecutionContext> onExecutionCompleted = null, WorkflowExecutionContext Context = null)
        {
            // Running the workflow is a blocking process
            Log("Engine Initializing", LogLevel.Trace);

            // Initialize new cancellation token
            m_cancelTokenSource?.Dispose();
            m_cancelTokenSource = new CancellationTokenSource();

            // Each run builds its graph afresh: the blocks of an earlier run have completed
            m_nodes.Clear();
            m_joinNodes.Clear();

            // If context is null, create a new context
            m_context = Context;
            if (m_context == null)
            {
                m_context = new WorkflowExecutionContext(Workflow);

            }

            // Wire up the cancel event handler
            m_context.OnCancel += CancelEventHandler;

            // Start watchdog timer
            m_context.StartTime = DateTime.Now;

            // Fetch all of the start nodes
            Log("Identifying starting nodes", LogLevel.Trace);
            var startNodes = Workflow.Activities.Where(a => a.Category == ActivityCategory.StartEvent);

            // Construct an activity graph starting at each of the start nodes
            Log("Constructing activity graph", LogLevel.Trace);

            var branches = new List<ITargetBlock<IEnumerable<DataRecord>>>();
            foreach (var node in startNodes)
            {
                branches.Add(CreateWorkflowGraph(Workflow, node, m_cancelTokenSource) as ITargetBlock<IEnumerable<DataRecord>>);
            }


            var headNode = new BroadcastBlock<IEnumerable<DataRecord>>(a => DataRecord.NullDataRecords(), new DataflowBlockOptions()
            {
                CancellationToken = m_cancelTokenSource.Token,
            });

            foreach (var node in branches)
            {
                headNode.LinkTo(node);

            }

            m_nodes.Add(new StartActivity(), headNode);

            // Debug Logging
            WireUpLogging();

            Log("Workflow graph construction complete", LogLevel.Trace);

            // Start the workflow execution
            Log("Workflow execution starting", LogLevel.Trace);
            headNode.Post(DataRecord.NullDataRecords());
            headNode.Complete();

            // Wait for workflow execution to complete
            Task.WaitAll(m_nodes.Where(n => n.Key.ActivityGroup != ActivityGroup.JoinFlow)
                .Select(n => n.Value).Select(v => v.Completion).ToArray(), m_cancelTokenSource.Token);

            // Stop watchdog timer
            m_context.EndTime = DateTime.Now;


            // Fire callbacks
            onExecutionCompleted?.Invoke(m_context);

            Log("Workflow execution complete", LogLevel.Trace);

            return m_context;
        }

        public void HaltWorkflow()
        {
            // Request cancellation
            m_cancelTokenSource.Cancel();
        }

        /// <summary>
        /// Wire up the logging event handlers
        /// </summary>
        private void WireUpLogging()
        {
            foreach (var entry in m_nodes)
            {
                var activity = entry.Key;

                try
                {
                    activity.OnLogEvent -= Activity_OnLogEvent;
                    activity.OnLogEvent += Activity_OnLogEvent;
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }
        }

        /// <summary>
        /// Refreshes the <see cref="DataField"/> collection of the workflow to the best of its ability, without actually
        /// running the workflow. This is used to populate mappings in a workflow node.
        /// </summary>
        /// <param name="Workflow"></param>
        /// <param name="StartActivity"></param>
        /// <param name="onFinished"></param>
        public void RefreshWorkflowDataFields(Workflow Workflow, IActivity StartActivity, Action onFinished = null)
        {
            // Each refresh builds its graph afresh, so that it follows the links added since the last
            m_previewNodes.Clear();

            // Find potential start nodes
            IEnumerable<IActivity> startNodes = Workflow.Activities.Where(a => a.Category == ActivityCategory.StartEvent);

            // Construct an activity graph starting at each of the start nodes
            var branches = new List<IPropagatorBlock<List<DataField>, List<DataField>>>();
            foreach (var node in startNodes)
            {
                branches.Add(CreateWorkflowPreviewGraph(Workflow, node));
            }

            // Create a new dummy datafield for the start event
            var headNode = new BroadcastBlock<List<DataField>>(a => new List<DataField>()
            {
                DataField.NullDataField()
            });

            foreach (var node in branches)
            {
                headNode.LinkTo(node, new DataflowLinkOptions() { PropagateCompletion = true });
            }

            // Kick start the workflow
            headNode.Post(new List<DataField>()
            {
                DataField.NullDataField()
            });
            headNode.Complete();

            // A merge node completes once every node that feeds it has
            foreach (var merge in m_previewNodes.Where(n => n.Key.InputMode == InputMode.Merge))
            {
                var feeds = m_previewNodes.Where(n => Workflow.Connections.Any(c => c.Source.Id == n.Key.Id && c.Target.Id == merge.Key.Id));
                Task.WhenAll(feeds.Select(n => n.Value.Completion)).ContinueWith(t => merge.Value.Complete());
            }

            // Once the fields have flowed through every preview node, run the callback. It is not
            // waited for here: the caller may be the thread that the fields' change notices go to.
            Task.WhenAll(m_previewNodes.Values.Select(v => v.Completion)).ContinueWith(t => onFinished?.Invoke());
        }

        /// <summary>
        /// Given an activity, create its graph
        /// </summary>
        /// <param name="Workflow"></param>
        /// <param name="Activity"></param>
        /// <param name="CancelTokenSource"></param>
        /// <returns></returns>
        private IDataflowBlock CreateWorkflowGraph(Workflow Workflow, IActivity Activity, CancellationTokenSource CancelTokenSource)
        {
            var outgoingLinks = Workflow.Connections.Where(c => c.Source.Id == Activity.Id);

            // Create a new activity node for further activities
            ITargetBlock<IEnumerable<DataRecord>> targetNode = null;
            ISourceBlock<IEnumerable<DataRecord>> srcNode = null;

            if (m_joinNodes.ContainsKey(Activity))
            {
                // This join node is already present, with its links; re-use it
                
                var unifierBlock = m_joinNodes[Activity];
                if (unifierBlock != null)
                {
                    targetNode = unifierBlock.Target2;
                    srcNode = unifierBlock.GetSourceBlock();
                }
                return targetNode;
            }
            else if (m_nodes.ContainsKey(Activity))
            {
                // This node is already present, with its links; re-use it
                targetNode = m_nodes[Activity] as ITargetBlock<IEnumerable<DataRecord>>;
                return targetNode;
            }
            else
            {
                // Create and initialize a fresh activity node for subsequent computations
                // If its an end event, make it a dummy node
                switch (Activity.Category)
                {
                    case ActivityCategory.EndEvent:
                        {
                            targetNode = new TransformBlock<IEnumerable<DataRecord>, IEnumerable<DataRecord>>(a => Activity.Process(a, CancelTokenSource), new ExecutionDataflowBlockOptions()
                            {
                                CancellationToken = CancelTokenSource.Token,
                            } );

                            // Inject a dummy node to allow completion
                            if (targetNode is ISourceBlock<IEnumerable<DataRecord>> src)
                            {
                                src.LinkTo(new ActionBlock<IEnumerable<DataRecord>>((records) =>
                                {
                                    // Do nothing
                                }));
                            }
                            
                            
                            break;
                        }
                    case ActivityCategory.Gateway:
                        {
                            if (Activity.InputMode == InputMode.Merge)
                            {
                                var join = new UnifierBlock<IEnumerable<DataRecord>>(tuple =>
                                {
                                    return (Activity as IStreamJoinerActivity<IEnumerable<DataRecord>>)
                                        ?.ProcessMultiple(tuple);
                                });

                                targetNode = join.Target1;
                                srcNode = join.GetSourceBlock();
                                m_joinNodes.Add(Activity, join);
                            }
                            else if (Activity.OutputMode == OutputMode.Branch)
                            {
                                if (Activity.ActivityType == "Once")
                                {
                                    targetNode = new WriteOnceBlock<IEnumerable<DataRecord>>((d) =>
                                    {
                                        return new List<DataRecord>()
                                        {
                                            d.FirstOrDefault()?.Clone()
                                        };
                                    });
                                }
                                else
                                {
                                    targetNode = new TransformBlock<IEnumerable<DataRecord>, IEnumerable<DataRecord>>(a => Activity.Process(a, CancelTokenSource), new ExecutionDataflowBlockOptions()
                                    {
                                        MaxDegreeOfParallelism = 4,
                                        CancellationToken = CancelTokenSource.Token,
                                    });
                                }
                                
                            }
                            else if (Activity.OutputMode == OutputMode.Auto)
                            {
                                // Every program is free to create new data: the activity processes the
                                // records once for each linked activity, so each gets its own
                                targetNode = new BroadcastBlock<IEnumerable<DataRecord>>((d) => Activity.Process(d, CancelTokenSource));
                            }

                            break;
                        }
                    default:
                        {
                            targetNode = new TransformBlock<IEnumerable<DataRecord>, IEnumerable<DataRecord>>(a => Activity.Process(a, CancelTokenSource),
                                new ExecutionDataflowBlockOptions
                                {
                                    MaxDegreeOfParallelism = 4,
                                    CancellationToken = CancelTokenSource.Token
                                });
                            break;
                        }
                }

                if (targetNode != null)
                {
                    m_nodes.Add(Activity, targetNode);
                    Activity.CompleteCallback = () => targetNode.Complete();
                }
            }

            // Link Activity
            foreach (var link in outgoingLinks)
            {
                var connectedNode = Workflow.Activities.FirstOrDefault(a => a.Id == link.Target.Id);
                if (connectedNode != null)
                {
                    if (CreateWorkflowGraph(Workflow, connectedNode, CancelTokenSource) is ITargetBlock<IEnumerable<DataRecord>> next)
                    {
                        if (srcNode == null)
                        {
                            srcNode = targetNode as ISourceBlock<IEnumerable<DataRecord>>;
                        }

                        srcNode?.LinkTo(next, new DataflowLinkOptions()
                        {
                            PropagateCompletion = false,
                        });
                    }
                }
            }

            return targetNode;
        }

        /// <summary>
        /// Creates a preview graph for the given input
        /// </summary>
        /// <param name="Workflow">The workflow that we are creating a preview for</param>
        /// <param name="Activity">The current activity in the workflow</param>
        /// <returns></returns>
        private IPropagatorBlock<List<DataField>, List<DataField>> CreateWorkflowPreviewGraph(Workflow Workflow, IActivity Activity)
        {
            // Get the set of outgoing activity links
            var outgoingLinks = Workflow.Connections.Where(c => c.Source.Id == Activity.Id);

            IPropagatorBlock<List<DataField>, List<DataField>> node;
            if (m_previewNodes.ContainsKey(Activity))
            {
                node = m_previewNodes[Activity];
                return node;
            }

            // Create and initialize a fresh activity node for subsequent computations
            if (Activity.InputMode == InputMode.Merge)
            {
                node = new BroadcastBlock<List<DataField>>(d => d); // Data fields just go through
            }
            else if (Activity.OutputMode == OutputMode.Branch)
            {
                node = new BroadcastBlock<List<DataField>>((d) => Activity.Preview(d).Result); // Branch from the incoming data 
            }
            else if (Activity.OutputMode == OutputMode.Auto)
            {
                node = new TransformBlock<List<DataField>, List<DataField>>((d) => Activity.Preview(d), new ExecutionDataflowBlockOptions
                {
                    MaxDegreeOfParallelism = 4,
                });
            }
            else
            {
                node = new TransformBlock<List<DataField>, List<DataField>>((d) => Activity.Preview(d), new ExecutionDataflowBlockOptions
                {
                    MaxDegreeOfParallelism = 4,
                });
            }

            m_previewNodes.Add(Activity, node);

            // Link Activity
            foreach (var link in outgoingLinks)
            {
                // Retrieve the activity that corresponds to the linked activity
                var connectedNode = Workflow.Activities.FirstOrDefault(a => a.Id == link.Target.Id);

                // If the activity could be found, set up a link with it
                if (connectedNode != null)
                {
                    if (CreateWorkflowPreviewGraph(Workflow, connectedNode) is ITargetBlock<List<DataField>> next)
                    {
                        // Completion flows on, but a merge node waits for all of its feeds
                        node.LinkTo(next, new DataflowLinkOptions() { PropagateCompletion = connectedNode.InputMode != InputMode.Merge });
                    }
                }
            }

            // A node that feeds nothing is drained, so that it can complete
            if (!outgoingLinks.Any())
            {
                node.LinkTo(DataflowBlock.NullTarget<List<DataField>>());
            }

            return node;
        }
        

        /// <summary>
        /// Event emitted when the engine has something to tell us
        /// </summary>
        public event EventHandler<LoggingEventArgs> OnEngineLogEvent;

        private void Activity_OnLogEvent(object sender, LoggingEventArgs e)
        {
            // Likely to be diagnostic message, let this thing float to above
            OnEngineLogEvent?.Invoke(sender, e);

        }

        private void Log(string Message, LogLevel Level)
        {
            Activity_OnLogEvent(this, new LoggingEventArgs(Message, "Workflow Engine Core", DateTime.Now, Level));
        }

        public void Dispose()
        {
            foreach (var entry in m_nodes)
            {
                var activity = entry.Key;

                try
                {
                    activity.OnLogEvent -= Activity_OnLogEvent;
                }
                catch (Exception)
                {
                }
            }

            try
            {
                if (m_context != null)
                {
                    m_context.OnCancel -= CancelEventHandler;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            m_cancelTokenSource?.Dispose();
        }
    }
}
