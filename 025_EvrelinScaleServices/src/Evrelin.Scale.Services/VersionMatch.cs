using EnumFastToStringGenerated;
using System.ComponentModel;

namespace EnumFastToStringGenerated
{
    [System.AttributeUsage(System.AttributeTargets.Enum)]
    public sealed class EnumGeneratorAttribute : System.Attribute { }
}

namespace Evrelin.Scale.Services
{
    [EnumGenerator]
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum VersionMatch
    {
        Exact,
        Prefix
    }
}
