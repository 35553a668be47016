namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the configuration for the hub device.
    /// </summary>
    public class HubDeviceConfiguration
    {
        /// <summary>
        /// The brightness of the device display.
        /// </summary>
        public required double Brightness { get; set; }
    }
}
