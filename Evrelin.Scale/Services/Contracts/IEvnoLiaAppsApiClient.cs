/*
 * Declares a client that fetches release data for a known app, either the latest or a given
 * version, wrapped in a Result.
 */
using System.Threading.Tasks;

using Evrelin.Scale.Enums;

using EvnoLia.Results;

namespace Evrelin.Scale.Services.Contracts;

public interface IEvnoLiaAppsApiClient<T> where T : class
{
    public Task<Result<T>> GetLatestReleaseForKnownAppAsync(string baseUri, KnownApp app);
    public Task<Result<T>> GetReleaseForKnownAppByVersionAsync(string baseUri, KnownApp app, string version);
}
