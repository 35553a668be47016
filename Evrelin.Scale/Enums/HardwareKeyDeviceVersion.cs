namespace Evrelin.Scale.Enums
{
	//The scale software uses the DeviceVersion above which conflits with hardwarekey api enums i.e. EV2 and EV3 scales have same device version and when
	//scale app logs in it cannot determine the scale version since the is the same device version between EV2 and EV3.
	//I made a new enum to have this mapping done on the hardwarekey api so our scale app knows exactly what type of scales EV2.1, EV2.5,EV2.9,EV3.0 and
	//if it is eternal or not and the differences between the scales.
	public enum HardwareKeyDeviceVersion
    {
        /// <summary>
        /// Names from RegularV1 on mirror DeviceVersion. A new member must also be added to
        /// ToDeviceVersion, or mapping it throws NotSupportedException.
        /// </summary>
        Unknown,
        RegularV1,
        DesktopV1,
        RegularV2,
        DesktopV2,
        ExternalPrototype,
        ExternalV1,
        ExternalPlusPrototype,
        ExternalPlusV1,
        RegularV3,
        DesktopV3
    }
}
