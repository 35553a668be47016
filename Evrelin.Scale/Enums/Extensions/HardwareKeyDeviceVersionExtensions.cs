/*
 * Converts a HardwareKeyDeviceVersion to the DeviceVersion member of the same name.
 */
using System;

namespace Evrelin.Scale.Enums.Extensions
{
    public static class HardwareKeyDeviceVersionExtensions
    {
        public static DeviceVersion ToDeviceVersion(this HardwareKeyDeviceVersion source)
        {
            // The mapping goes by name because the numeric values differ. RegularV1 is 1 in
            // HardwareKeyDeviceVersion but 4 in DeviceVersion, so a plain cast of 1 would give
            // DeviceVersion.Prototype instead.
            switch (source)
            {
                case HardwareKeyDeviceVersion.RegularV1:
                    return DeviceVersion.RegularV1;

                case HardwareKeyDeviceVersion.DesktopV1:
                    return DeviceVersion.DesktopV1;

                case HardwareKeyDeviceVersion.RegularV2:
                    return DeviceVersion.RegularV2;

                case HardwareKeyDeviceVersion.DesktopV2:
                    return DeviceVersion.DesktopV2;

                case HardwareKeyDeviceVersion.ExternalPrototype:
                    return DeviceVersion.ExternalPrototype;

                case HardwareKeyDeviceVersion.ExternalV1:
                    return DeviceVersion.ExternalV1;

                case HardwareKeyDeviceVersion.ExternalPlusPrototype:
                    return DeviceVersion.ExternalPlusPrototype;

                case HardwareKeyDeviceVersion.ExternalPlusV1:
                    return DeviceVersion.ExternalPlusV1;

                case HardwareKeyDeviceVersion.RegularV3:
                    return DeviceVersion.RegularV3;
                
                case HardwareKeyDeviceVersion.DesktopV3:
                    return DeviceVersion.DesktopV3;

                // Unknown has no case and lands here, as does any value without a member. Callers
                // therefore get NotSupportedException rather than DeviceVersion.Unknown, and a
                // member added to HardwareKeyDeviceVersion needs its own case to avoid this throw.
                default:
                    throw new NotSupportedException($"Encountered unexpected hardware key device version {source} while trying to map to {nameof(DeviceVersion)}!");
            }
        }
    }
}
