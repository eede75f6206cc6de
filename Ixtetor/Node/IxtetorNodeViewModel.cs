/*
 * Node view models for the NodeNetwork canvas. One wraps an activity and re-raises the activity's
 * data-field changes as OnPropertiesUpdated, with the node as sender. The other is an input port
 * that carries an Id. The static constructor registers NodeNetwork's standard views for both types
 * with Splat, so the canvas can resolve a view for each.
 */
using System;
using System.Collections.Generic;
using Ixtetor.Common.Core.Workflow;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;

namespace Ixtetor.Node
{
    /// <summary>
    /// A node of the designer's canvas, standing for one activity. OnPropertiesUpdated passes on
    /// the activity's fields whenever they change.
    /// </summary>
    public class IxtetorNodeViewModel : NodeViewModel
    {
        private IActivity m_activity;

        static IxtetorNodeViewModel()
        {
            Splat.Locator.CurrentMutable.Register(() => new NodeView(), typeof(IViewFor<IxtetorNodeViewModel>));
            Splat.Locator.CurrentMutable.Register(() => new NodeInputView(), typeof(IViewFor<IxtetorNodeInputViewModel>));
        }

        public string Id { get; set; }

        public IActivity Activity
        {
            get => m_activity;
            set
            {
                // Unsubscribing from the old activity before switching keeps a replaced activity
                // from still raising this node's event.
                if (m_activity != null)
                {
                    m_activity.OnDataFieldsChanged -= Activity_OnDataFieldsChanged;
                }
                m_activity = value;
                if (m_activity != null)
                {
                    m_activity.OnDataFieldsChanged += Activity_OnDataFieldsChanged;
                }
            }
        }

        public event EventHandler<List<DataField>> OnPropertiesUpdated;

        private void Activity_OnDataFieldsChanged(object sender, List<DataField> e)
        {
            OnPropertiesUpdated?.Invoke(this, e);
        }
    }

    public class IxtetorNodeInputViewModel : NodeInputViewModel
    {
        public string Id { get; set; }
    }
}
