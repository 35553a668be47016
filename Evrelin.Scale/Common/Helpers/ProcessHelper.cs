/*
 * Reports whether the current process has administrator rights: by role membership on Windows, and
 * by effective user id elsewhere.
 */
using System.Runtime.InteropServices;
using System.Security.Principal;
using Mono.Unix.Native;

namespace Evrelin.Scale.Common.Helpers;

public static class ProcessHelper
{
    public static bool IsWindows => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

    public static bool IsAdministrator 
    {
        get
        {
            if (!IsWindows)
            {
                // An effective user id of 0 means root.
                return CurrentUnixUserId == 0;
            }
            return CurrentWindowsUser.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    private static WindowsPrincipal CurrentWindowsUser => new(WindowsIdentity.GetCurrent());

    private static uint CurrentUnixUserId => Syscall.geteuid();
}
