using Microsoft.AspNetCore.SignalR.Client;

namespace Evrelin.Scale.Api.Client.SignalR.Policies;

/// <summary>
/// Retries forever, each time after a random delay of 1 to 10 seconds.
/// </summary>
public class InfiniteRandomRetryPolicy : IRetryPolicy
{
    public TimeSpan? NextRetryDelay(RetryContext retryContext) => TimeSpan.FromMilliseconds(Random.Shared.Next(1_000, 10_000));
}
