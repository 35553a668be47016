namespace EnumFastToStringGenerated;

/// <summary>
/// Automatically adds .ToString() method implementation with constant returns.
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
public sealed class EnumGeneratorAttribute : Attribute
{
}
