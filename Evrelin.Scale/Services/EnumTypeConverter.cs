using System.ComponentModel;

namespace Evrelin.Scale.Services
{
    /// <summary>
    /// Converts an enum value to and from its member name (case-insensitive), e.g. for settings and query strings.
    /// </summary>
    public class EnumTypeConverter : EnumConverter
    {
        public EnumTypeConverter(Type type) : base(type)
        {
        }
    }
}
