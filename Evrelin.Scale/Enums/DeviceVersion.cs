/*
 * Device versions stored as a byte, each tagged with the DeviceModel that DeviceModelKind reads
 * back; a member without that attribute would make DeviceModelKind throw.
 */
using System;
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{
    public enum DeviceVersion : byte
    {
        [DeviceModel(DeviceModel.Undefined)]
        Unknown,

        /// <summary>
        /// Prototype, RC and V1 are marked Obsolete, so any reference to them draws a warning; they
        /// still map to DeviceModel.Undefined.
        /// </summary>
        [Obsolete]
        [DeviceModel(DeviceModel.Undefined)]
        Prototype, // Not supported in settings import from cloud, because it's ev3 re development board. Ev3 uses cloud v3 with true/false flag

        [Obsolete]
        [DeviceModel(DeviceModel.Undefined)]
        RC,

        [Obsolete]
        [DeviceModel(DeviceModel.Undefined)]
        V1,

        /// <summary>
        /// Members take their values by position, from Unknown at 0 through DesktopV3 at 13, so
        /// inserting a member anywhere but the end would shift the stored byte value of every later
        /// member.
        /// </summary>
        [DeviceModel(DeviceModel.Regular)]
        RegularV1,

        [DeviceModel(DeviceModel.Mini)]
        DesktopV1,

        [DeviceModel(DeviceModel.Regular)]
        RegularV2,

        [DeviceModel(DeviceModel.Mini)]
        DesktopV2,

        [DeviceModel(DeviceModel.Micro)]
        ExternalPrototype,

        [DeviceModel(DeviceModel.Micro)]
        ExternalV1,

        [DeviceModel(DeviceModel.Micro)]
        ExternalPlusPrototype,

        [DeviceModel(DeviceModel.Micro)]
        ExternalPlusV1,

        [DeviceModel(DeviceModel.Regular)]
        RegularV3,

        [DeviceModel(DeviceModel.Mini)]
        DesktopV3
    }
}
