using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Enums.Extensions;

namespace Evrelin.Scale.Core.Extensions;

public static class HardwareKeyExtensions
{
    /// <summary>
    /// The model (Micro, Mini or Regular) of the device version in the key.
    /// </summary>
    public static string ModelName(this HardwareKey hardwareKey) => hardwareKey.DeviceVersion.DeviceModel().ToString();

    public static bool IsMicro(this HardwareKeyDeviceVersion deviceVersion) => deviceVersion.DeviceModel() == Enums.DeviceModel.Micro;

    public static bool IsDesktop(this HardwareKeyDeviceVersion deviceVersion) => deviceVersion.DeviceModel() == Enums.DeviceModel.Mini;

    private static DeviceModel DeviceModel(this HardwareKeyDeviceVersion deviceVersion) =>
        deviceVersion == HardwareKeyDeviceVersion.Unknown
            ? Enums.DeviceModel.Undefined
            : deviceVersion.ToDeviceVersion().DeviceModelKind();
}
