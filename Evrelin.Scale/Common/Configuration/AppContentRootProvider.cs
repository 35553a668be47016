/*
 * Works out the folder used as the application's content root. It tries three candidates in order:
 * the folder holding the loaded configuration library's assembly, then the app domain's base
 * directory, then the process's current working directory.
 */
using Microsoft.Extensions.Configuration;

namespace Evrelin.Scale.Common.Configuration;

public class AppContentRootProvider : IAppContentRootProvider
{
	public string ResolvePathToContentRoot()
	{
		var composedFolder = 
			TryGetAssemblyFolder() ?? 
			TryGetAppDomainBaseFolder() ?? 
			GetEnvironmentCurrentFolder();

        var currentFolder = Environment.CurrentDirectory;

		if (composedFolder != null)
		{
			return composedFolder.FullName;
		}

		return currentFolder;
	}

	private DirectoryInfo? TryGetAssemblyFolder()
	{
		// Location is the file path of the assembly containing ConfigurationBuilder. It can be
		// empty, for instance when assemblies are bundled into a single file, which is why it is
		// checked for whitespace.
		var assemblyLocation = typeof(ConfigurationBuilder).Assembly.Location;

		if (!string.IsNullOrWhiteSpace(assemblyLocation))
		{
			return Directory.GetParent(assemblyLocation);
		}
		return null;
	}

	private DirectoryInfo? TryGetAppDomainBaseFolder()
	{
		var appDomainBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

		if (!string.IsNullOrWhiteSpace(appDomainBaseDirectory))
		{
			return new DirectoryInfo(appDomainBaseDirectory);
		}
		return null;
	}

	private DirectoryInfo GetEnvironmentCurrentFolder()
	{
		return new DirectoryInfo(Environment.CurrentDirectory);
	}
}
