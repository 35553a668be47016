using EvnoLia.Results;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Rest.ResponseModels;
using Microsoft.AspNetCore.SignalR.Client;

namespace Evrelin.Scale.Api.Client.SignalR.Extensions;

public static class HubClientExtensions
{
    /// <summary>
    /// Lets a hub push run its handler's task without waiting for it; a failure of the task is observed, not thrown.
    /// </summary>
    public static void AsAction(this Task task) =>
        task.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);

    public static Result ToResult(this RestResult result) =>
        result.IsSuccessful ? ResultFactory.Success() : ResultFactory.Error(result.Message);

    public static Result<T> ToResult<T>(this RestResult<T> result) =>
        result.IsSuccessful ? ResultFactory.Success(result.Data) : ResultFactory.Error<T>(result.Message);

    public static ValueResult<T> ToValueResult<T>(this RestResult<T> result) where T : struct =>
        result.IsSuccessful ? ResultFactory.SuccessValue(result.Data) : ResultFactory.ErrorValue<T>(result.Message);

    public static bool IsConnected(this ISenderHubClient client) => client.Connection.State == HubConnectionState.Connected;

    /// <summary>
    /// Runs the action until it succeeds, waiting between tries as the policy says; gives up when the policy returns no delay.
    /// </summary>
    public static async Task UsePolicy(this IRetryPolicy policy, Func<Task> action)
    {
        var started = DateTime.UtcNow;

        for (var retries = 0L; ; retries++)
        {
            try
            {
                await action();
                return;
            }
            catch (Exception ex)
            {
                var delay = policy.NextRetryDelay(new RetryContext { PreviousRetryCount = retries, ElapsedTime = DateTime.UtcNow - started, RetryReason = ex });

                if (delay is null)
                    throw;

                await Task.Delay(delay.Value);
            }
        }
    }
}
