/*
 * Sorts the host into Windows, Mac, Raspbian or generic Linux, and from that decides whether the
 * process counts as running on the real hardware and needs administrative rights. The operating
 * system is recomputed on every access, but it reuses a Linux release that is read only once.
 */
using System.Runtime.InteropServices;
using Evrelin.Scale.Common.Providers;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Common.Helpers;

public static class OperatingSystemHelper
{
    /// <summary>
    /// Read once, when the class is first used. It is null off Linux, or when os-release is missing
    /// or names an unknown release.
    /// </summary>
    private static readonly KnownLinuxRelease? linuxRelease = new LinuxOsReleaseProvider().TryDetermineRelease();

    public static bool IsRunningOnRealHardware => IsRunningOnRaspberryPi;

    public static bool IsRunningOnRaspberryPi => OperatingSystem == KnownOperatingSystem.Raspbian;

    public static KnownLinuxRelease? LinuxRelease => linuxRelease;

    public static KnownOperatingSystem? OperatingSystem => TryDetermineOperatingSystem();

    public static bool RequiresAdministrativePrivileges()
    {
        var operatingSystem = OperatingSystem;

        return operatingSystem == KnownOperatingSystem.Raspbian || operatingSystem == KnownOperatingSystem.Linux;
    }

    /// <summary>
    /// Windows and Mac are checked first. Any other host is Linux only if a known release was
    /// found, with Raspbian taking precedence; otherwise the result is null.
    /// </summary>
    private static KnownOperatingSystem? TryDetermineOperatingSystem()
    {
        var isMicrosoftWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        var isMac = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        var linuxRelease = LinuxRelease;

        if (isMicrosoftWindows)
        {
            return KnownOperatingSystem.Windows;
        }

        if (isMac)
        {
            return KnownOperatingSystem.Mac;
        }

        if (linuxRelease == KnownLinuxRelease.Raspbian)
        {
            return KnownOperatingSystem.Raspbian;
        }

        if (linuxRelease != null)
        {
            return KnownOperatingSystem.Linux;
        }

        return null;
    }
}
