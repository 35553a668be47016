/*
 * Declares an asynchronous contract for looking up app releases, generic over a reference-type
 * release model T. Lookups return either a version string or a T wrapped in a Result. Most lookups
 * come in pairs, one taking an explicit baseUri and one without it, next to the BaseUrl property.
 */
using Evrelin.Scale.Enums;
using System.Threading;
using System.Threading.Tasks;
using Evrelin.Scale.Services.Models;
using EnumFastToStringGenerated;
using EvnoLia.Results;

namespace Evrelin.Scale.Services.Contracts
{
    public interface ISellerCloudAppsApiClient<T> where T : class
    {
        string BaseUrl { get; }

        Task<Result<string>> GetLatestReleaseVersionAsync(string baseUri, string app, VersionMatch match = VersionMatch.Exact);

        Task<Result<string>> GetLatestReleaseVersionForKnownAppAsync(KnownApp knownApp, CancellationToken cancellationToken = default);

        Task<Result<string>> GetLatestReleaseVersionForKnownAppAsync(string baseUri, KnownApp knownApp, CancellationToken cancellationToken = default);

        Task<Result<T>> GetLatestReleaseForKnownAppAsync(KnownApp knownApp, CancellationToken cancellationToken = default);

        Task<Result<T>> GetLatestReleaseForKnownAppAsync(string baseUri, KnownApp knownApp, CancellationToken cancellationToken = default);

        /// <summary>
        /// match defaults to Exact; the other VersionMatch option is Prefix.
        /// </summary>
        Task<Result<T>> GetReleaseForKnownAppByVersionAsync(string baseUri, KnownApp knownApp, string version, VersionMatch match = VersionMatch.Exact, CancellationToken cancellationToken = default);
    }
}
