/*
 * Registers the built-in activities with the designer, pairing each activity type with the view
 * type that shows its settings. Activities with nothing to set get a plain UserControl, and the
 * Observe activity gets its results view instead of a settings view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ixtetor.Activity.Core.Flow.View;
using Ixtetor.Activity.Core.IO.View;
using Ixtetor.Activity.Core.Transform.View;
using Ixtetor.Activity.Core.Utility.View;

namespace Ixtetor.Common.Core.Activity
{
    public class CoreActivityModule : IActivityModule
    {
        public Dictionary<Type, Type> RegisterModuleActivities()
        {
            // Keys are activity types and values are view types, and a dictionary initializer
            // throws on a repeated key, so each activity can appear only once.
            return new Dictionary<Type, Type>()
            { 
               {typeof(TextInputActivity), typeof(TextInputActivityPropertiesView)},
               {typeof(CSVImportActivity), typeof(CSVImportActivityPropertiesView)},
               {typeof(DBInputActivity), typeof(DBInputActivityPropertiesView)},
               {typeof(CSVOutputActivity), typeof(CSVOutputActivityPropertiesView)},
               {typeof(AlterActivity), typeof(AlterActivityPropertiesView)},
               {typeof(FilterActivity), typeof(FilterActivityPropertiesView)},
               {typeof(DuplicatorActivity), typeof(DuplicatorActivityPropertyView) },
               {typeof(SamplingActivity), typeof(SamplingActivityPropertyView) },
               {typeof(LoggingActivity), typeof(UserControl) },
               {typeof(EndActivity), typeof(UserControl) },
               {typeof(StartActivity), typeof(UserControl) },
               {typeof(DelayActivity), typeof(DelayActivityPropertyView)},
               {typeof(JoinActivity), typeof(JoinActivityPropertyView)},
               {typeof(ObserveActivity), typeof(ObserverActivityResultsView)},
            };
        }
    }
}
