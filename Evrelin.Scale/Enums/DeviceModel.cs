/*
 * Device model classes; Undefined is 0 and therefore the default value.
 */
namespace Evrelin.Scale.Enums
{
    public enum DeviceModel
    {
        Undefined,
        Micro,
        Mini,
        Regular
    }
}
