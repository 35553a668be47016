/*
 * Operating systems the code distinguishes; Unknown is 0 and therefore the default value.
 */
namespace Evrelin.Scale.Enums
{
    public enum KnownOperatingSystem
    {
        Unknown,
        Raspbian,
        Windows,
        Mac,
        Linux
    }
}
