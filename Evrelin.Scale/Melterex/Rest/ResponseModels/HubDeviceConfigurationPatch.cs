namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a patch for the hub device configuration.
    /// </summary>
    public class HubDeviceConfigurationPatch
    {
        /// <summary>
        /// The brightness of the display.
        /// </summary>
        public required double? Brightness { get; set; }
    }
}
