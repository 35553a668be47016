using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;

using Evrelin.Scale.Options;

using Splat;

namespace Evrelin.Scale.Avalonia.Extensions;

public static class OptionsSplatExtensions
{
    public static IMutableDependencyResolver ConfigureReadOnlyOptions<TOptions>(
        this IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver,
        TOptions options)
        where TOptions : class, new()
    {
        var instance = ConstructOptions(options);
        services.RegisterConstant(instance);

        return services;
    }

    public static IMutableDependencyResolver ConfigureUserWritableOptions<TOptions>(
        this IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver,

        IConfiguration configuration,
        IConfigurationSection section,
        TOptions options,

        string fileName,
        Func<TOptions, object>? select = null)
        where TOptions : class, new()
    {
        AppConfigurationBuilder.ResolvePathToContentRoot();
        var fileProvider = resolver.GetRequiredService<IFileProvider>();
        var root = (IConfigurationRoot)configuration;
        var optionsInstance = ConstructOptions(options);
        IWritableOptions<TOptions> writableOptionsInstance = new WritableOptions<TOptions>(
            fileProvider: fileProvider,
            root: root,
            options: options,
            section: section.Key,
            file: fileName,
            select: select
        );

        services.RegisterConstant(optionsInstance);
        services.RegisterConstant(writableOptionsInstance);

        return services;
    }

    static IOptions<TOptions> ConstructOptions<TOptions>(TOptions options)
        where TOptions : class, new()
        => Microsoft.Extensions.Options.Options.Create(options);
}
