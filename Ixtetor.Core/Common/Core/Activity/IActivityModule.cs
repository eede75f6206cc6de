namespace Ixtetor.Common.Core.Activity;

/// <summary>
/// A set of activities, each with the type of its property view.
/// </summary>
public interface IActivityModule
{
    Dictionary<Type, Type> RegisterModuleActivities();
}
