namespace EnumFastToStringGenerated;

[global::System.AttributeUsage(global::System.AttributeTargets.Enum)]
public sealed class EnumGeneratorAttribute : global::System.Attribute
{
}
