/*
 * Declares a named text value, one entry of a configuration list.
 */
namespace Ixtetor.Common.Core.Workflow;

public class ConfigurationItem
{
    public string Name { get; set; }
    public string Value { get; set; }
}
