using Evrelin.Scale.Options.Extensions;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// Represents the configuration for NFC url transmission.
    /// </summary>
    public class NfcV1Options
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "NfcV1";

        /// <summary>
        /// The file path to the bash script responsible for transmitting the application's url.
        /// </summary>
        public string? InitNfcUrlScriptPath { get; set; }

        /// <summary>
        /// A null, empty or whitespace-only path all count as unconfigured.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(InitNfcUrlScriptPath);
    }
}
