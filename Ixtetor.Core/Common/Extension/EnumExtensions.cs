using System.ComponentModel;
using System.Reflection;

namespace Ixtetor.Common.Extension;

public static class EnumExtensions
{
    /// <summary>
    /// The value's Description text, else its name.
    /// </summary>
    public static string GetDescription(this Enum Value)
    {
        var name = Value.ToString();
        var member = Value.GetType().GetField(name);
        return member?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
    }
}
