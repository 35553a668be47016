using Melterex.Enums;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an audit log agent context.
    /// </summary>
    public class AgentContext
    {
        /// <summary>
        /// The user agent.
        /// </summary>
        public required string UserAgent { get; set; }

        /// <summary>
        /// The device.
        /// </summary>
        public required KnownDevice? Device { get; set; }

        /// <summary>
        /// The browser.
        /// </summary>
        public required KnownBrowser? Browser { get; set; }
    }
}
