using System;
using System.Collections.Generic;

namespace Ixtetor.Services.Workflow
{
    public interface IWorkflowService
    {
        Common.Core.Workflow.Workflow CreateNewWorkflow();

        /// <summary>
        /// The activities the designer can add, by their ActivityType.
        /// </summary>
        Dictionary<string, Type> GetRegisteredActivityTypes();
    }
}
