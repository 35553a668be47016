/*
 * Holds a release file's name, version, download URL, unsigned 32-bit size, content type and
 * upload time, with no logic.
 */
namespace Evrelin.Scale.Services.Models
{
    public class CdnApiRelease
    {
        public string Name { get; set; }

        public string Version { get; set; }

        public string DownloadUrl { get; set; }

        public uint FileSize { get; set; }

        public string ContentType { get; set; }

        public System.DateTime UploadedAt { get; set; }
    }
}
