/*
 * Holds a component's configuration as a settable list of configuration items.
 */
using System.Collections.Generic;
using Ixtetor.Common.Core.Workflow;

namespace Ixtetor.Components
{
    public class ComponentConfiguration
    {
        public List<ConfigurationItem>ConfigurationItems { get; set; }
    }
}
