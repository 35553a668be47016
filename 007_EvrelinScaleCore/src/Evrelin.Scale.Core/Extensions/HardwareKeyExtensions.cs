using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums.Extensions;

namespace Evrelin.Scale.Core.Extensions;

public static class HardwareKeyExtensions
{
    /// <summary>
    /// The model (Micro, Mini or Regular) of the device version in the key.
    /// </summary>
    public static string ModelName(this HardwareKey hardwareKey)
    {
        return hardwareKey.DeviceVersion.ToDeviceVersion().DeviceModelKind().ToString();
    }
}
