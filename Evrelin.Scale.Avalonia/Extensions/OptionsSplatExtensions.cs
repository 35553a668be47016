/*
 * Registers options objects as constants in a Splat resolver after wrapping them with
 * Options.Create. The user-writable variant also builds a WritableOptions from the configuration
 * root, a file provider taken from the resolver and a section key. It then registers both the
 * plain options and the writable wrapper. Both methods return the same resolver, so calls can be
 * chained.
 */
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
        TOptions baseline,

        string file,
        Func<TOptions, object>? onWriteOptions = null)
        where TOptions : class, new()
    {
        AppConfigurationBuilder.ResolvePathToContentRoot();
        // An IFileProvider must already be registered in the resolver before this call.
        var fileProvider = resolver.GetRequiredService<IFileProvider>();
        // The configuration must be an IConfigurationRoot, otherwise the cast throws
        // InvalidCastException.
        var root = (IConfigurationRoot)configuration;
        var optionsInstance = ConstructOptions(baseline);
        // The writable wrapper gets the baseline object, only the section's key, and the optional
        // onWriteOptions projection as its select argument.
        IWritableOptions<TOptions> writableOptionsInstance = new WritableOptions<TOptions>(
            fileProvider: fileProvider,
            root: root,
            options: baseline,
            section: section.Key,
            file: file,
            select: onWriteOptions
        );

        services.RegisterConstant(optionsInstance);
        services.RegisterConstant(writableOptionsInstance);

        return services;
    }

    static IOptions<TOptions> ConstructOptions<TOptions>(TOptions options)
        where TOptions : class, new()
        => Microsoft.Extensions.Options.Options.Create(options);
}
