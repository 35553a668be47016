using System.Runtime.InteropServices;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Common.Helpers;

public static class OperatingSystemHelper
{
    private static readonly KnownLinuxRelease? linuxRelease;

    public static bool IsRunningOnRealHardware => !IsRunningOnRaspberryPi;

    public static bool IsRunningOnRaspberryPi => OperatingSystem == KnownOperatingSystem.RasbianLinux;

    public static KnownLinuxRelease? LinuxRelease => linuxRelease;

    public static KnownOperatingSystem? OperatingSystem => TryDetermineOperatingSystem();

    public static bool RequiresAdministrativePrivileges()
    {
        var operatingSystem = OperatingSystem;

        return operatingSystem == KnownOperatingSystem.RasbianLinux || operatingSystem == KnownOperatingSystem.UnknownLinux;
    }

    private static KnownOperatingSystem? TryDetermineOperatingSystem()
    {
        var isMicrosoftWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        var isMac = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        var linuxRelease = LinuxRelease;

        if (isMicrosoftWindows)
        {
            return KnownOperatingSystem.MicrosoftWindows;
        }

        if (isMac)
        {
            return KnownOperatingSystem.AppleMac;
        }

        if (linuxRelease == KnownLinuxRelease.Raspbian)
        {
            return KnownOperatingSystem.RasbianLinux;
        }

        if (linuxRelease != null)
        {
            return KnownOperatingSystem.UnknownLinux;
        }

        return null;
    }
}
