using Evrelin.Scale.Extensions;
using Evrelin.Scale.RaspberryPi.Options;
using System.Diagnostics;

namespace Evrelin.Scale.RaspberryPi.Extensions
{
    public static class NfcV1OptionsExtensions
    {
        private static string? lastInitBashScriptExecutionCacheKey;

        /// <summary>
        /// Starts the process specified by the InitNfcUrlScriptPath property, unless the same script has already been started with the same url, in which case no new process is started.
        /// </summary>
        public static Process? StartInitBashScriptProcessOrDefault(this NfcV1Options options, string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri == null)
            {
                throw new InvalidDataException($"Invalid NFC URL providfed: {url}");
            }

            var withoutScheme = uri.WithoutScheme() ?? "";

            var scriptPath = options.InitNfcUrlScriptPath ?? "";
            var key = $"{scriptPath}-{withoutScheme}";

            if (!File.Exists(scriptPath))
            {
                throw new InvalidDataException($"NFC init script does not exist: {scriptPath}");
            }

            if (lastInitBashScriptExecutionCacheKey == key)
            {
                return null;
            }

            var startInfo = new ProcessStartInfo(scriptPath);
            startInfo.ArgumentList.Add(withoutScheme);
            var process = Process.Start(startInfo);
            lastInitBashScriptExecutionCacheKey = key;
            return process;
        }
    }
}
