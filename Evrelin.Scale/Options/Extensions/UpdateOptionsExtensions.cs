using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Options.Extensions;

public static class UpdateOptionsExtensions
{
    public static string UpdateFileNameWithVersion(this UpdateOptions updateOptions, Version version)
    {
        return (updateOptions.UpdateFileName ?? "").Replace("{version}", $"{version}");
    }
}
