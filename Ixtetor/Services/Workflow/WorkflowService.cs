/*
 * Builds empty workflows stamped with a fresh GUID and the current local time, and maps each
 * activity type the core module registers to its ActivityType string.
 */
using System;
using System.Collections.Generic;
using Ixtetor.Common.Core.Activity;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Services.Workflow
{
    public class WorkflowService : IWorkflowService
    {
        public Common.Core.Workflow.Workflow CreateNewWorkflow()
        {
            return new Common.Core.Workflow.Workflow
            {
                Id = Guid.NewGuid().ToString(),
                WorkflowName = "New Workflow",
                CreatedTimestamp = DateTime.Now,
                LastModifiedTimestamp = DateTime.Now,
            };
        }

        public Dictionary<string, Type> GetRegisteredActivityTypes()
        {
            var types = new Dictionary<string, Type>();
            foreach (Type activityType in new CoreActivityModule().RegisterModuleActivities().Keys)
            {
                // Each type is instantiated once just to read its ActivityType; when two types
                // report the same ActivityType, the later one in enumeration order wins.
                types[((IActivity)Activator.CreateInstance(activityType)).ActivityType] = activityType;
            }
            return types;
        }
    }
}
