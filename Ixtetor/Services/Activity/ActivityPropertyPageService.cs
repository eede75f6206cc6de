using System;
using System.Collections.Generic;
using System.Windows;
using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Services.Activity
{
    /// <summary>
    /// Finds the property view of an activity, from the views the activity modules register.
    /// </summary>
    public class ActivityPropertyPageService
    {
        private readonly Dictionary<Type, Type> m_views = new Dictionary<Type, Type>();

        public void Initialize()
        {
            foreach (var registration in new CoreActivityModule().RegisterModuleActivities())
            {
                m_views[registration.Key] = registration.Value;
            }
        }

        /// <summary>
        /// A new view of the activity, the activity its DataContext.
        /// </summary>
        public FrameworkElement GetPropertyView(IActivity Activity)
        {
            var view = (FrameworkElement)System.Activator.CreateInstance(m_views[Activity.GetType()]);
            view.DataContext = Activity;
            return view;
        }
    }
}
