using Evrelin.Scale.RaspberryPi.Options;
using System.Diagnostics;

namespace Evrelin.Scale.RaspberryPi.Extensions
{
    public static class LaserDimensionerV1OptionsExtensions
    {
        private static string? lastInitBashScriptExecutionCacheKey;

        /// <summary>
        /// Starts the process specified by the InitBashScriptPath property using the X, Y, and Z laser control pins as arguments,
        /// unless the same script has already been started with the same arguments, in which case no new process is started.
        /// </summary>
        public static Process? StartInitBashScriptProcessOrDefault(this LaserDimensionerV1Options options)
        {
            var scriptPath = options.InitBashScriptPath ?? "";
            var XYZ = $"{options.X.ControlPin} {options.Y.ControlPin} {options.Z.ControlPin}";
            var key = $"{scriptPath}-{XYZ}";

            if (lastInitBashScriptExecutionCacheKey == key)
            {
                return null;
            }

            var process = Process.Start(scriptPath, XYZ);
            lastInitBashScriptExecutionCacheKey = key;
            return process;
        }
    }
}
