/*
 * Contract for resolving the folder path used as the application's content root.
 */
namespace Evrelin.Scale.Common.Configuration;

public interface IAppContentRootProvider
{
    string ResolvePathToContentRoot();
}
