using System;

namespace EnumFastToStringGenerated;

[AttributeUsage(AttributeTargets.Enum)]
public sealed class EnumGeneratorAttribute : Attribute
{
}
