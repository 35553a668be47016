namespace EnumFastToStringGenerated
{
    [System.AttributeUsage(System.AttributeTargets.Enum)]
    public sealed class EnumGeneratorAttribute : System.Attribute
    {
        public EnumGeneratorAttribute() { }
    }
}
