using System;

namespace EnumFastToStringGenerated
{
    /// <summary>
    /// Generates extension methods for an enum which closely imitate the behavior of ToString(), GetValues(), GetNames(), IsDefined(), and Length.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class EnumGeneratorAttribute : Attribute
    {
    }
}
