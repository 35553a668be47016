/*
 * Partial view-model logic that links local devices and a SignalR sender hub to the window's state
 * and log. Device lifecycle events become log lines, and interruptions of the dimensioner trigger
 * a stop-and-restart. The hub connection is built, started with retries, then used to register the
 * device and fetch account, exposure and receiver data; the same steps run again after each
 * automatic reconnect. Incoming hub requests are dispatched to thread-pool tasks that update
 * properties or call handlers. Try-execute wrappers clear and set Error and toggle
 * IsTopLevelOperationExecuting, and all logging goes through Log onto the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Threading;
using ReactiveUI;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Avalonia.Contracts;
using Microsoft.AspNetCore.SignalR.Client;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using System.Linq;
using Evrelin.Scale.Api.Client.SignalR.Mapping;
using Exception = System.Exception;
using Evrelin.Scale.Api.Client.SignalR.Policies;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Api.Client.SignalR.Concrete;
using Evrelin.Scale.Api.Client.SignalR.Extensions;
using EvnoLia.Results;


namespace Evrelin.Scale.Avalonia.ViewModels
{
    public partial class MainWindowViewModel : ViewModelBase, IActivatableViewModel, IPreferencesView, IAccountView, INetworkView, ICalibrationView, IOrderPackagesView, IProductsView, INotActivatedView
    {
        /// <summary>
        /// Adds log-only handlers to the dimensioner's events and does nothing when no dimensioner
        /// exists; each call adds another set, so calling it twice doubles every log line.
        /// </summary>
        private void AttachDimensionerLoggingEventHandlers()
        {
            if (dimensioner == null)
                return;

            dimensioner.Started += (s, _) => Log("Dimensioner started");
            dimensioner.Stopped += (s, _) => Log("Dimensioner stopped");
            // Interrupted may pass a null exception, so the message drops the exception text in
            // that case.
            dimensioner.Interrupted += (s, e) => LogError(e == null ? "Dimensioner interrupted!" : $"Dimensioner interrupted! {e.Message}");
            dimensioner.ErrorReceived += (s, e) => LogError($"Dimensioner error: {e}");
            // Display() can yield null, and then DeviceStatusText() supplies the text instead.
            dimensioner.StatusReceived += (s, e) => LogWarning($"Dimensioner status changed: {e.Display() ?? e.DeviceStatusText()}");
        }

        private void AttachPackageDetectorLoggingEventHandlers()
        {
            if (packageDetector == null)
                return;

            packageDetector.Started += (s, _) => Log("Package detector started");
            packageDetector.Stopped += (s, _) => Log("Package detector stopped");
            packageDetector.Interrupted += (s, _) => LogError("Package detector interrupted!");
            packageDetector.ErrorReceived += (s, e) => LogError($"Package detector error: {e}");
            packageDetector.StatusReceived += (s, e) => LogWarning($"Package detector status changed: {e.Display() ?? e.DeviceStatusText()}");
        }

        /// <summary>
        /// Adds a second Interrupted handler beside the logging one, so an interruption both logs
        /// an error and triggers a stop, a configured delay and a restart.
        /// </summary>
        private void AttachDimensionerResilienceEventHandlers()
        {
            if (dimensioner == null)
                return;

            dimensioner.Interrupted += (s, e) =>
            {
                // The null-conditional calls matter because the field may be cleared between the
                // interruption and the delayed continuation; if it is null by then, nothing is
                // restarted.
                dimensioner?.Stop();
                Task.Delay(timerOptions.DeviceResilienceRetryDelayInSeconds)
                    .ContinueWith(_ => dimensioner?.Start());
            };
        }

        /// <summary>
        /// Drops out-of-order updates: when IsDeviceEventId accepts the id and the stored
        /// ScaleEventId is greater, the status is ignored. Example: stored 7, incoming 5 is
        /// skipped, while incoming 7 or 9 is applied. A null id compares false against any stored
        /// value, so it is never rejected and leaves the stored id unchanged.
        /// </summary>
        private void ReportScaleStatus(ScaleStatus status, uint? eventId = default)
        {
            if (IsDeviceEventId(eventId) && ScaleEventId > eventId)
            {
                return;
            }

            if (eventId != null)
            {
                ScaleEventId = eventId.Value;
            }

            ScaleStatus = status;
        }

        /// <summary>
        /// Follows the same stale-event rule as ReportScaleStatus, using DimensionerEventId as the
        /// high-water mark.
        /// </summary>
        private void ReportDimensionerStatus(DimensionerStatus status, uint? eventId = default)
        {
            if (IsDeviceEventId(eventId) && DimensionerEventId > eventId)
            {
                return;
            }

            if (eventId != null)
            {
                DimensionerEventId = eventId.Value;
            }

            DimensionerStatus = status;
        }

        /// <summary>
        /// Follows the same stale-event rule, using PackageDetectorEventId as the high-water mark.
        /// </summary>
        private void ReportPackageDetectorStatus(PackageDetectorStatus status, uint? eventId = default)
        {
            if (IsDeviceEventId(eventId) && PackageDetectorEventId > eventId)
            {
                return;
            }

            if (eventId != null)
            {
                PackageDetectorEventId = eventId.Value;
            }

            PackageDetectorStatus = status;
        }

        private ISenderHubClient ConstructSenderHubClient(string apiServer)
        {
            var url = new Uri(apiServer.WithRoute("/hubs/sender"));
            url = url.WithScheme(url.Scheme == Uri.UriSchemeHttps ? "wss" : "ws");

            // Automatic reconnect uses InfiniteRandomRetryPolicy, the same policy type that
            // ConnectAsync uses for the first start.
            var connection = new HubConnectionBuilder()
                .WithUrl(url)
                .WithAutomaticReconnect(new InfiniteRandomRetryPolicy())
                .Build();

            var client = new SenderHubClient(connection);

            return client;
        }

        /// <summary>
        /// Attaches every handler before the first connect so that no connection event is missed,
        /// then connects and performs the startup sequence. Any exception from connecting or
        /// registering propagates to the caller and leaves IsSignalRActive unset.
        /// </summary>
        private async Task InitializeSenderHubClientAsync(ISenderHubClient hub, Func<Core.Records.DeviceMeta> deviceFactory)
        {
            var connection = hub.Connection;

            AttachConnectionEventHandlers(connection);
            AttachHubSenderHandlers(hub);

            // Runs alongside the logging Closed handler from AttachConnectionEventHandlers; both
            // fire on every close.
            connection.Closed += (error) =>
            {
                IsSignalRActive = false;
                ConnectionState = ConnectionState.Disconnected;

                return Task.CompletedTask;
            };

            connection.Reconnecting += (error) =>
            {
                IsSignalRActive = false;
                ConnectionState = ConnectionState.Disconnected;

                return Task.CompletedTask;
            };

            // After a reconnect the device has a new connection, so registration and all state
            // fetches are repeated. A single device snapshot is used for every call here. If
            // registration throws, the two flags below are not set back to active.
            connection.Reconnected += async (connectionId) =>
            {
                var device = deviceFactory();

                await RegisterDeviceAsync(hub, device);
                await GetAndSetAccountAsync(hub, device.SerialNumber, device.MachineId);
                await GetAndSetIsExposedOptionTurnedOnAsync(hub, device.SerialNumber);
                await LoadSubscribedReceiversAsync();

                IsSignalRActive = true;
                ConnectionState = ConnectionState.Connected;
            };

            // IsSignalRActive becomes true only after connecting, registering and every fetch
            // complete. The initial path calls deviceFactory separately for each argument, so it
            // builds four device snapshots.
            await ConnectAsync(connection, new InfiniteRandomRetryPolicy());
            await RegisterDeviceAsync(hub, deviceFactory());
            await GetAndSetAccountAsync(hub, deviceFactory().SerialNumber, deviceFactory().MachineId);
            await GetAndSetIsExposedOptionTurnedOnAsync(hub, deviceFactory().SerialNumber);
            await LoadSubscribedReceiversAsync();

            IsSignalRActive = true;
        }

        /// <summary>
        /// Retries StartAsync through the policy and then reports the new connection id.
        /// ConnectionState goes from Connecting to Connected only once StartAsync succeeds; a
        /// thrown exception leaves it at Connecting.
        /// </summary>
        private async Task ConnectAsync(HubConnection connection, IRetryPolicy retryPolicy)
        {
            await StatusAsync("Connecting...");

            ConnectionState = ConnectionState.Connecting;

            await retryPolicy.UsePolicy(() => connection.StartAsync());

            ConnectionState = ConnectionState.Connected;

            await StatusAsync($"Connected! ({connection.ConnectionId})");
        }

        /// <summary>
        /// Stops the connection and then disposes it, so the connection cannot be restarted
        /// afterwards. pausedState picks Paused instead of Disconnected as the resulting state.
        /// </summary>
        private async Task StopAndCleanupAsync(HubConnection connection, bool pausedState = false)
        {
            await StatusAsync($"Stopping... ({connection.ConnectionId})");

            await connection.StopAsync();

            ConnectionState = pausedState ? ConnectionState.Paused : ConnectionState.Disconnected;

            await StatusAsync($"Stopped");

            await connection.DisposeAsync();
        }

        /// <summary>
        /// Every handler hands its work to Task.Run and returns that task. Unit and
        /// dimensional-factor changes each have two handlers: one applies the value and one
        /// schedules a throttled settings save.
        /// </summary>
        private void AttachHubSenderHandlers(ISenderHubClient hub)
        {
            hub.TareRequested += () => Task.Run(HandleReadTara);
            hub.CalibrationRequested += () => Task.Run(HandleAutoCalibrate);
            hub.DeviceResetRequested += resetOptions => Task.Run(() => HandleDeviceReset(resetOptions));
            hub.DevicePowerActionRequested += (powerLevel) => Task.Run(() => HandleDevicePowerOff(powerLevel));
            hub.ChangeScaleUnitOfMeasurementRequested += (unit) => Task.Run(() => WeightUnit = unit);
            hub.ChangeDimensionerUnitOfMeasurementRequested += (unit) => Task.Run(() => DimensionUnit = unit);
            // The received factor is looked up with dimensionalFactorValueProvider.TryFind and
            // converted with ToDataContext before it is assigned.
            hub.ChangeDimensionalFactorRequested += (dimensionalFactor) => Task.Run(() => DimensionalFactor = dimensionalFactorValueProvider.TryFind(dimensionalFactor).ToDataContext());
            hub.ChangeScaleUnitOfMeasurementRequested += (_) => Task.Run(DelaySaveAppSettings);
            hub.ChangeDimensionerUnitOfMeasurementRequested += (_) => Task.Run(DelaySaveAppSettings);
            hub.ChangeDimensionalFactorRequested += (_) => Task.Run(DelaySaveAppSettings);
            hub.ReceiverJoined += (receiver) => Task.Run(() => HandleReceiverJoined(receiver));
            hub.ReceiverLeft += (receiver) => Task.Run(() => HandleReceiverLeft(receiver));
            hub.ExposedOptionChanged += (exposed) =>
            {
                return Task.Run(() =>
                {
                    IsDeviceExposed = exposed;

                    var status = exposed ? "The device is now exposed (public read-only access)." : "The device is no longer exposed (private access only).";

                    Log(status);
                });
            };
            hub.AccountChanged += (account) =>
            {
                return Task.Run(() =>
                {
                    Account = account;

                    // The message is chosen by which account part is set, and EvnoLiaAccount is
                    // checked before StandaloneAccount. A null account means no association at
                    // all.
                    var status = account == null ? "The device is now not associated with any account or team." :
                        account.EvnoLiaAccount != null ? $"The device is now associated with team {account.EvnoLiaAccount.Team}." :
                        account.StandaloneAccount != null ? $"The device is now associated with account for company {account.StandaloneAccount.CompanyName}." :
                        "The device is now associated with an unknown account (update required?)";

                    Log(status);
                });
            };

            hub.DeploymentRequested += (version) => Task.Run(() => HandleTriggerDeployment(version));
            hub.LogReadingRequested += (parameters) => Task.Run(() => HandleLogReading(parameters.Order, parameters.Package, parameters.Product, parameters.Rma, parameters.Reference));
            hub.AddImageToLoggedReadingRequested += (loggedReadingId) => Task.Run(() => HandleAddImageToLoggedReading(loggedReadingId));

            hub.GotApiKey += (apiKey) => Task.Run(async () => await ReceiveAppIntegrationApiKey(apiKey));
            hub.LostApiKey += () => Task.Run(ClearAppIntegrationApiKey);

            // The lambda is async but returns the inner task without awaiting it, so the Task.Run
            // task can complete before the activation handling does.
            hub.DeviceActivationStatusChanged += (activated) => Task.Run(async () => DeviceActivationStatusChanged(activated));
        }

        /// <summary>
        /// A failed registration is logged and then thrown by ThrowIfUnsuccessful, which aborts
        /// callers such as the startup and reconnect sequences. A successful but unactivated result
        /// starts the not-activated workflow without awaiting it.
        /// </summary>
        private async Task RegisterDeviceAsync(ISenderHubClient hub, Core.Records.DeviceMeta device)
        {
            var result = await hub.RegisterDeviceAsync(device);

            if (!result.IsSuccessful)
            {
                LogError(result.Message);
            }

            result.ThrowIfUnsuccessful();

            var isActivated = result.Data.IsActivated;

            if (!isActivated)
            {
                TryExecuteTopLevelOperation(PerformNotActivatedWorkflowAsync);
            }
        }

        /// <summary>
        /// Does nothing when no hub client has been created yet.
        /// </summary>
        private async Task ReregisterDeviceAsync()
        {
            if (senderHubClient != null)
            {
                await RegisterDeviceAsync(senderHubClient, ConstructDeviceMeta());
            }
        }

        /// <summary>
        /// Unlike registration, a failure here is only logged and IsDeviceExposed keeps its
        /// previous value.
        /// </summary>
        private async Task GetAndSetIsExposedOptionTurnedOnAsync(ISenderHubClient hub, string serialNumber)
        {
            var result = await hub.IsExposedOptionTurnedOnForDeviceAsync(serialNumber);

            if (!result.IsSuccessful)
            {
                LogError(result.Message);
                return;
            }

            IsDeviceExposed = result.Data;
        }

        /// <summary>
        /// A failure is only logged, and Account keeps its previous value.
        /// </summary>
        private async Task GetAndSetAccountAsync(ISenderHubClient hub, string serialNumber, string machineId)
        {
            var result = await hub.GetAccountInfo(serialNumber, machineId);

            if (!result.IsSuccessful)
            {
                LogError(result.Message);
                return;
            }

            Account = result.Data;
        }

        private async Task ReceiveAppIntegrationApiKey(string apiKey)
        {
            // The key is compared before it is overwritten, so the log line appears only for a
            // changed key, while the connection check runs on every receipt.
            var newApiKey = appIntegrationApiKey != apiKey;

            appIntegrationApiKey = apiKey;

            await CheckAppIntegrationConnectionStatusAsync();

            if (newApiKey)
            {
                // Only a censored form of the key is written to the log.
                Log($"Received App Integration API key ({apiKey.Censor()}).");
            }
        }

        private async Task ClearAppIntegrationApiKey()
        {
            // A null key counts as none held, and the message reflects whether anything was
            // cleared.
            var hadApiKey = appIntegrationApiKey != null;

            appIntegrationApiKey = null;

            Log(hadApiKey ? "Cleared App Integration API key." : "No App Integration API key to clear.");
        }

        /// <summary>
        /// A deactivation starts the not-activated workflow in the background. An activation closes
        /// any open not-activated window on the UI thread, and the field is cleared on that same
        /// thread.
        /// </summary>
        private async Task DeviceActivationStatusChanged(bool activated)
        {
            if (!activated)
            {
                TryExecuteTopLevelOperation(PerformNotActivatedWorkflowAsync);
            }
            else
            {
                Dispatcher.UIThread.Post(() =>
                {
                    notActivatedWindow?.Close();
                    notActivatedWindow = null;
                }, DispatcherPriority.Normal);
            }
        }


        /// <summary>
        /// Converts the hub result into a Result of record types. A failure is logged and returned
        /// as an error result rather than thrown.
        /// </summary>
        private async Task<Result<IEnumerable<Core.Records.ReceiverMeta>>> ListSubscribedReceiversAsync(ISenderHubClient hub)
        {
            var result = await hub.ListSubscribedReceiversAsync();
            if (!result.IsSuccessful)
            {
                LogError(result.Message);

                var error = $"Could not list subscribed receivers! {result.Message}";

                return ResultFactory.Error<IEnumerable<Core.Records.ReceiverMeta>>(error);
            }

            var mapped = result.Data.ToRecord();

            return ResultFactory.Success<IEnumerable<Core.Records.ReceiverMeta>>(mapped);
        }

        /// <summary>
        /// Logs the text and returns a completed task, which lets it serve directly as a
        /// Task-returning connection event handler.
        /// </summary>
        private Task StatusAsync(string status)
        {
            Log(status);

            return Task.CompletedTask;
        }

        /// <summary>
        /// These handlers only log; the state changes on close and reconnect are handled by the
        /// handlers in InitializeSenderHubClientAsync.
        /// </summary>
        private void AttachConnectionEventHandlers(HubConnection connection)
        {
            connection.Closed += (error) => StatusAsync(error == null ? $"Disconnected" : $"Disconnected with error: {error}");
            connection.Reconnecting += (error) => StatusAsync(error == null ? $"Reconnecting..." : $"Reconnecting... ({error.Message})");
            connection.Reconnected += (connectionId) => StatusAsync($"Reconnected! ({connectionId})");
        }

        /// <summary>
        /// Reads the field once so that a concurrent change cannot swap the client mid-call.
        /// Registration errors are logged as a status message and do not set Error.
        /// </summary>
        private async Task UpdateSignalRForDeviceAsync()
        {
            var hub = senderHubClient;

            if (hub == null)
                return;

            try
            {
                var device = ConstructDeviceMeta();

                await RegisterDeviceAsync(hub, device);
            }
            catch (Exception ex)
            {
                await StatusAsync($"Could not re-register device after calibration! {ex.Message}");
            }
        }


        /// <summary>
        /// Writes the current presentation options and then the app integration options. Any
        /// exception is swallowed, so a failed save leaves no trace.
        /// </summary>
        public void SaveAppSettings()
        {
            try
            {
                writablePresentationOptions.Update((options) =>
                {
                    options.WeightUnit = WeightUnit;
                    options.DimensionUnit = DimensionUnit;
                    options.DimensionalFactor = DimensionalFactorUnit;
                    options.NormalizeReadings = NormalizeReadings;
                    options.SelectedFilter = SelectedFilter;
                    options.SelectedMeasurementFilter = SelectedMeasurementFilter;
                    options.AutoSubmit = AutoSubmit;
                });

                writableAppIntegrationOptions.Update((options) =>
                {
                    options.UseAppIntegration = UseAppIntegration;
                    options.UsePennsylvaniaScale = UsePennsylvaniaScale;
                });
            }
            catch { }
        }

        /// <summary>
        /// Routes the save through appSettingsThrottler with the configured SaveAppSettings
        /// throttling option, so rapid changes do not each write immediately.
        /// </summary>
        private void DelaySaveAppSettings()
        {
            appSettingsThrottler.Throttle(throttlingOptions.SaveAppSettings, _ => SaveAppSettings());
        }

        /// <summary>
        /// A fire-and-forget variant: the returned success flag is discarded by PerformAsync.
        /// </summary>
        private void TryExecuteTopLevelOperation(Action action)
        {
            PerformAsync(() => TryExecuteTopLevelOperationAsync(action));
        }

        private void TryExecuteTopLevelOperation(Func<Task> action)
        {
            PerformAsync(() => TryExecuteTopLevelOperationAsync(action));
        }

        private void TryExecute(Func<Task> action)
        {
            PerformAsync(() => TryExecuteAsync(action));
        }

        /// <summary>
        /// Runs the synchronous action on the thread pool. The busy flag is set inside that task,
        /// so it is raised only once the task starts.
        /// </summary>
        private Task<bool> TryExecuteTopLevelOperationAsync(Action action)
        {
            return Task.Run(() =>
            {
                IsTopLevelOperationExecuting = true;

                try
                {
                    ClearError();
                    action();

                    return true;
                }
                catch (Exception ex)
                {
                    ReportError(ex);

                    return false;
                }
                finally
                {
                    IsTopLevelOperationExecuting = false;
                }
            });
        }

        /// <summary>
        /// Returns false after reporting the exception; IsTopLevelOperationExecuting is reset in
        /// every case through finally.
        /// </summary>
        private async Task<bool> TryExecuteTopLevelOperationAsync(Func<Task> action)
        {
            IsTopLevelOperationExecuting = true;

            try
            {
                ClearError();
                await action();

                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);

                return false;
            }
            finally
            {
                IsTopLevelOperationExecuting = false;
            }
        }

        /// <summary>
        /// On failure it returns default(T), such as null for references or 0 for numbers, which
        /// callers cannot tell apart from a real default result.
        /// </summary>
        private async Task<T> TryExecuteTopLevelFunctionAsync<T>(Func<Task<T>> func)
        {
            IsTopLevelOperationExecuting = true;

            try
            {
                ClearError();
                var result = await func();

                return result;
            }
            catch (Exception ex)
            {
                ReportError(ex);

                return default(T);
            }
            finally
            {
                IsTopLevelOperationExecuting = false;
            }
        }

        /// <summary>
        /// Works like the top-level wrapper but leaves IsTopLevelOperationExecuting untouched.
        /// </summary>
        private async Task<bool> TryExecuteAsync(Func<Task> action)
        {
            try
            {
                ClearError();
                await action();

                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);

                return false;
            }
        }

        private void ClearError()
        {
            Error = null;
        }

        private void ReportError(Exception error)
        {
            ReportError(error.Message);
        }

        /// <summary>
        /// Unlike LogError, this sets Error, so the message also appears in the view's error state.
        /// </summary>
        private void ReportError(string error)
        {
            Error = error;

            Log(error, error: true);

            TryCaptureSentryError(error);
        }

        private void LogError(string error)
        {
            Log(error, error: true);
            TryCaptureSentryError(error);
        }

        /// <summary>
        /// Passes error: true, so warnings appear in red SemiBold text just like errors, but they
        /// are not sent to Sentry.
        /// </summary>
        private void LogWarning(string warning)
        {
            Log(warning, error: true);
        }

        /// <summary>
        /// Each entry is built on the main thread and inserted at index 0, so the newest entry is
        /// shown first.
        /// </summary>
        private void Log(string text, bool error = false)
        {
            PerformOnMainThread(() =>
            {
                var value = new LogEntryDataContext
                {
                    Timestamp = DateTime.Now,
                    Text = text,
                    Color = error ? "Red" : "White",
                    FontWeight = error ? "SemiBold" : "Normal"
                };

                LogItems.Insert(0, value);
            });
        }

        /// <summary>
        /// Any() and the loop each enumerate the sequence, so a lazy source is evaluated twice.
        /// </summary>
        private void LogSubscribedReceivers(IEnumerable<Core.Records.ReceiverMeta> subscribedReceivers)
        {
            if (!subscribedReceivers.Any())
            {
                Log("No subscribed receivers at this moment");
                return;
            }

            Log("Listing subscribed receivers...");

            foreach (var receiver in subscribedReceivers)
            {
                Log($"Subscribed receiver: {receiver.DisplayName}");
            }
        }

        /// <summary>
        /// Any failure in CaptureSentryError is swallowed, so error logging itself never throws.
        /// </summary>
        private void TryCaptureSentryError(string error)
        {
            try
            {
                CaptureSentryError(error);
            }
            catch { }
        }
    }
}
