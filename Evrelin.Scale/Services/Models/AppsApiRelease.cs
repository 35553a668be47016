/*
 * Holds one release's version, public flag, created and modified times, description and download
 * URL, with no behaviour.
 */
using System;

namespace Evrelin.Scale.Services.Models
{
    public class AppsApiRelease
    {
        public string Version { get; set; }

        public bool IsPublic { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime ModifiedOn { get; set; }

        public string Description { get; set; }

        public string DownloadUrl { get; set; }
    }
}
