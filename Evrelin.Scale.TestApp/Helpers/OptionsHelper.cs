/*
 * Wraps an options object for code that expects the options interfaces. It gives either a plain
 * read-only wrapper, or a writable one tied to a configuration root, a section and a file name.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Evrelin.Scale.Options;

namespace Evrelin.Scale.TestApp.Helpers;

public static class OptionsHelper
{
    public static IOptions<TOptions> ReadOnlyOptions<TOptions>(
        TOptions options) where TOptions : class, new()
    {
        var iOptions = ConstructOptions(options);

        return iOptions;
    }


    public static IWritableOptions<TOptions> UserWritableOptions<TOptions>(
        IFileProvider contentRootFileProvider, IConfiguration configuration,
        IConfigurationSection section,
        TOptions options, string fileName,
        Func<TOptions, object> select = null)
        where TOptions : class, new()
    {
        // This is an explicit cast, so passing a configuration that is not an IConfigurationRoot
        // throws InvalidCastException here.
        var configurationRoot = (IConfigurationRoot)configuration;

        // Only section.Key, the last segment of the section's path, is passed on, not the full
        // path.
        var writableOptions = new WritableOptions<TOptions>(contentRootFileProvider,
            configurationRoot, options, section.Key, fileName, select);

        return writableOptions;
    }


    private static IOptions<TOptions> ConstructOptions<TOptions>(
        TOptions options) where TOptions : class, new()
    {
        var iOptions = Microsoft.Extensions.Options.Options.Create(options);

        return iOptions;
    }
}
