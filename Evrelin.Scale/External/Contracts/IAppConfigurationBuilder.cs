/*
 * Contract for building an IConfiguration, optionally rooted at a given directory, and for
 * exposing a configuration section as options that can be written back to a file.
 */
using System;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Evrelin.Scale.Options;

namespace Evrelin.Scale.External.Contracts
{
	public interface IAppConfigurationBuilder
	{
		IConfiguration BuildConfiguration();
		IConfiguration BuildConfiguration(string rootDirectory);
		/// <summary>
		/// TOptions must be a class with a public parameterless constructor, and select defaults to
		/// null when omitted.
		/// </summary>
		IWritableOptions<TOptions> ConfigureUserWritableOptions<TOptions>(IFileProvider contentRootFileProvider, IConfiguration configuration, IConfigurationSection section, TOptions options, string fileName, Func<TOptions, object> select = null) where TOptions : class, new();
	}
}
