/*
 * Version matching mode for release lookups, which default to Exact in the client contract.
 */
using EnumFastToStringGenerated;
using System.ComponentModel;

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
