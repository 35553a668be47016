using System;

namespace EnumFastToStringGenerated;

/// <summary>
/// Attribute that tells the source generator to auto-generate ToStringFast() for an enum.
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
public sealed class EnumGeneratorAttribute : Attribute
{
    public EnumGeneratorAttribute() { }
}
