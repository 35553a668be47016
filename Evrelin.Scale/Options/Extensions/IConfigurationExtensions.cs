using Microsoft.Extensions.Configuration;

namespace Evrelin.Scale.Options.Extensions;

public static class IConfigurationExtensions
{
    public static string? ProductName(this IConfiguration configuration)
    {
        return configuration.ResolveModelSpecificAppSetting<string>(Constants.ProductNameAppSettingKey);
    }

    private static string? TryResolveDefaultAppSetting(this IConfiguration configuration, string key)
    {
        var appSetting = configuration.GetValue<string>(key);

        return string.IsNullOrWhiteSpace(appSetting)
            ? null
            : appSetting
            ;
    }

    private static string ResolveDefaultAppSetting(this IConfiguration configuration, string key)
    {
        var appSetting = configuration.GetValue<string>(key);

#pragma warning disable format
        return string.IsNullOrWhiteSpace(appSetting)
            ? throw new NotSupportedException($"The value for '{key}' is missing or invalid in '{Constants.DefaultAppSettingsFileName}'!") 
            : appSetting!
            ;
#pragma warning restore format
    }
    
    private static T? ResolveModelSpecificAppSetting<T>(this IConfiguration configuration, string key)
        where T : class
    {
        var appSetting = configuration.GetValue<T>(key);

        return appSetting is null
            ? throw MissingAppSetting(key)
            : appSetting
            ;
    }

    private static T ResolveModelSpecificAppSettingValue<T>(this IConfiguration configuration, string key)
        where T : struct
    {
        var appSetting = configuration.GetValue<T>(key);

        return appSetting.Equals(default(T))
            ? throw MissingAppSetting(key)
            : appSetting
            ;
    }

    private static NotSupportedException MissingAppSetting(string key)
    {
        return new($"The value for '{key}' is missing or invalid in the model-specific appsettings.*.json file!");
    }
}
