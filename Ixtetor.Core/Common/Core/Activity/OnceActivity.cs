/*
 * Defines an activity that changes only the name, icon, description and type label of
 * BatchActivity. Its processing, including accumulation and the BatchCount threshold, is inherited
 * unchanged.
 */
using MaterialDesignThemes.Wpf;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Common.Core.Activity
{
    /// <summary>
    /// With the default BatchCount of 0, the inherited release threshold is Int32.MaxValue.
    /// </summary>
    public class OnceActivity : BatchActivity
    {
        public OnceActivity() : base()
        {
            Name = "Once";
            InputMode = InputMode.Single;
            OutputMode = OutputMode.Single;
            ActivityType = "Once";
            Category = ActivityCategory.Flow;
            Icon = PackIconKind.TickCircle;
            Description =
                "The Once acitivity provides the ability to publish a single record from any number of input records. Only the first received record will be sent to the connected activity. This is useful for triggering a task or other process that requires only a single execution.";
        }

        public override ActivityGroup ActivityGroup
        {
            get { return ActivityGroup.Core; }
        }
    }
}
