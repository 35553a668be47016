using Microsoft.Extensions.Configuration;

namespace Evrelin.Scale.Options.Extensions;

public static class IConfigurationSectionExtensions
{
    public static T GetOptional<T>(this IConfigurationSection section)
        where T : class, new()
    {
        return section.Get<T>() ?? new();
    }

    public static T GetRequired<T>(this IConfigurationSection section)
        where T : class
    {
        return section.Get<T>() ?? throw new InvalidOperationException($"App configuration section '{section.Path}' appears to be empty or missing!");
    }
}
