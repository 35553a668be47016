using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a version release (semantic version).
    /// </summary>
    public class Release
    {
        /// <summary>
        /// The version of the release.
        /// </summary>
        public required string Version { get; set; }

        /// <summary>
        /// Indicates whether the release is public or not.
        /// </summary>
        public required bool IsPublic { get; set; }

        /// <summary>
        /// The UTC date when the release was created.
        /// </summary>
        public required DateTime CreatedOn { get; set; }

        /// <summary>
        /// The UTC date when the release was last modified.
        /// </summary>
        public required DateTime ModifiedOn { get; set; }

        /// <summary>
        /// The description of the release.
        /// </summary>
        public required string Description { get; set; }

        /// <summary>
        /// The URL to the assets zip containing the release binaries.
        /// </summary>
        public required string DownloadUrl { get; set; }
    }
}
