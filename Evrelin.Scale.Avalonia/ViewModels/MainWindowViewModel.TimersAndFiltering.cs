/*
 * Runs the main window's background and filtering work: Sentry error reports, network polling and
 * refresh, the measurement loop, inactivity shutdown and resume, update checks and forced
 * deployments, the isometric package drawing, and the reading-log filter input. Timer Elapsed
 * handlers and Task.Run bodies run off the UI thread. Changes to AvailableNetworks,
 * HasWifiAdapter, Cube and the input border brush are therefore passed through
 * PerformOnMainThread. Update checks and deployments share updateSemaphore, so only one of them
 * holds it at a time. Text typed into the filter box goes into the order, product, rma or
 * reference field chosen by SelectedFilter. PerformSaveReading saves it, and ResetFilters then
 * clears all four fields.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using EnumFastToStringGenerated;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using EvnoLia.Results;
using Sentry;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Avalonia.Records;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Enums.Extensions;
using Evrelin.Scale.Network.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Evrelin.Scale.Avalonia.ViewModels;

public partial class MainWindowViewModel : ViewModelBase,
                                           IActivatableViewModel,
                                           IPreferencesView,
                                           IAccountView,
                                           INetworkView,
                                           ICalibrationView,
                                           IOrderPackagesView,
                                           IProductsView,
                                           INotActivatedView
{
	/// <summary>
	/// Builds one Sentry event for each error that is not ignored. MachineCrc serves as both the
	/// user id and the local part of a made-up email, so every event carries the device identity
	/// even without an account.
	/// </summary>
	private void CaptureSentryError(string error)
	{
        if(IsIgnoredSentryError(error))
        {
            return;
        }

        var sentryEvent = new SentryEvent
        {
	        Message = error, User = new SentryUser
	        {
		        Id = machineIdProvider.MachineCrc,
		        Email = $"{machineIdProvider.MachineCrc}@scale-device.example",
	        }
        };
        // The account name comes from the integration account's Team if there is one, otherwise
        // from the standalone account's CompanyName. If neither exists, the extra is null.
        sentryEvent.SetExtra("Account", Account?.EvnoLiaAccount?.Team ?? account?.StandaloneAccount?.CompanyName);
        sentryEvent.SetExtra("AccountRef", Account?.EvnoLiaAccount?.ImportedBy ?? account?.StandaloneAccount?.Email);
        sentryEvent.SetExtra("MachineCrc", machineIdProvider.MachineCrc);
        sentryEvent.SetExtra("MachineId", machineIdProvider.MachineId);
        sentryEvent.SetExtra("MachineModel", machineIdProvider.Model);
        sentryEvent.SetExtra("ProductName", deviceModelProvider.ProductName);
        sentryEvent.SetExtra("ProductVersion", AppVersion);
        sentryEvent.SetExtra("DeviceModel", hardwareKey?.ModelName() ?? "Unknown model");
        sentryEvent.SetExtra("DeviceVersion", hardwareKey?.DeviceVersion.ToDeviceVersion());
        // X8 formats the key as eight upper-case hex digits with zero padding. For example, 0x1A2B
        // becomes "00001A2B".
        sentryEvent.SetExtra("HardwareKey", $"{rawHardwareKey:X8}");

        SentrySdk.CaptureEvent(sentryEvent);
    }

	/// <summary>
	/// Matches a keyword anywhere in the message, with case-sensitive Contains. A null error makes
	/// every Contains call yield null, which becomes false, so null messages are still reported.
	/// </summary>
	private bool IsIgnoredSentryError(string error)
	{
        string[] eventIgnoreKeywords = ["Simulated fault", "Dimensioner error", "Dimensioner interrupted"];
        return eventIgnoreKeywords.Any(keyword => error?.Contains(keyword) ?? false);
    }

    private void ConfigureNetworkConnectionTimer()
    {
        // AutoReset makes the timer fire on every interval instead of once. Each Elapsed tick runs
        // CheckNetworkConnection on a thread-pool thread.
        networkConnectionTimer.AutoReset = true;
        networkConnectionTimer.Enabled = true;
        networkConnectionTimer.Elapsed += (object? s, ElapsedEventArgs e) =>
                                          {
                                              CheckNetworkConnection();
                                          };
    }

    private void CheckNetworkConnection()
    {
        // While RefreshNetworkConnectionStateAsync is waiting for a Wi-Fi link (NetworkConnecting
        // is true), ping results are skipped. This keeps the Connecting state from being
        // overwritten too early.
        if(NetworkConnecting)
        {
            return;
        }
        var pingResult = NetworkAvailabilityHelper.Check(apiOptions.PingAddress);
        // Unknown, DestinationHostUnreachable and HardwareError map to Disconnected, and Success
        // maps to Connected. Any other status, such as TimedOut, falls through to Connecting.
        NetworkConnectionState = pingResult switch
                                 {
	                                 IPStatus.Unknown => ConnectionState.Disconnected,
	                                 IPStatus.Success => ConnectionState.Connected,
	                                 IPStatus.DestinationHostUnreachable
	                                 or IPStatus.HardwareError => ConnectionState.Disconnected,
	                                 _ => ConnectionState.Connecting
                                 };
    }

    public async Task RefreshNetworkStateAsync()
    {
	    // Adapter availability is refreshed first, then the current network is sampled. The
	    // connection state is re-evaluated only when the current network changed. The visible
	    // network list is refreshed on every call.
	    await RefreshWifiAdapterAvailabilityAsync();
	    // The helper returns only true or false here. The pattern test treats anything but true as
	    // "no change".
	    if(await RefreshCurrentWiredOrWirelessNetworkIfNewAsync() is true) 
		{
			await RefreshNetworkConnectionStateAsync();
		}

	    await RefreshAvailableNetworksAsync();
    }

    private async Task<bool?> RefreshCurrentWiredOrWirelessNetworkIfNewAsync()
    {
        var currentWiredOrWirelessNetworkSample = await GetCurrentNetworkOrDefaultAsync();
        // If the new sample equals the stored network, it returns false and leaves
        // CurrentlyConnectedNetwork as it is.
        if(currentWiredOrWirelessNetworkSample == CurrentlyConnectedNetwork)
        {
            return false;
        }
        
        CurrentlyConnectedNetwork = currentWiredOrWirelessNetworkSample;
        return true;
    }

    private async Task<WiredOrWirelessNetwork> GetCurrentNetworkOrDefaultAsync()
    {
        return await networkConfigService.GetCurrentlyConnectedNetworkAsync();
    }

    public async Task RefreshNetworkConnectionStateAsync()
    {
        // A wired connection only clears NetworkConnecting and leaves NetworkConnectionState
        // alone. The next timer ping then sets the real state.
        if(CurrentlyConnectedNetwork is { IsWired: true })
        {
            // immediately show wired as connected
            NetworkConnecting = false;
            return;
        }
        // show wifi as connecting while we wait for the connection to be established 
        NetworkConnecting = true;
        NetworkConnectionState = ConnectionState.Connecting;
		// Runs in the background without being awaited. After CheckNetworkConnectionInterval it
		// samples the network again. If the network changed during the wait, NetworkConnecting
		// stays true; otherwise it becomes false and the ping timer resumes updating the state.
		_ = Task.Run(async () => {
		                 await Task.Delay(timerOptions.CheckNetworkConnectionInterval);
		                 NetworkConnecting = await RefreshCurrentWiredOrWirelessNetworkIfNewAsync() ?? false;
		             });
    }

    private async Task RefreshAvailableNetworksAsync()
    {
        // The Wi-Fi list is fetched on the calling thread. Only the collection update is moved to
        // the main thread.
        var latestNetworks = await networkConfigService.GetAvailableWifiNetworksAsync();
        PerformOnMainThread(() => {
                                // Entries are matched by SSID, then sorted so the strongest
                                // SignalLevel comes first.
                                AvailableNetworks.HydrateBy(latestNetworks, network => network.SSID);
                                AvailableNetworks.SortDescending(network => network.SignalLevel);
                            });
    }

    private async Task RefreshWifiAdapterAvailabilityAsync()
    {
        var hasWifiAdapter = await networkConfigService.GetWifiAdapterAvailabilityAsync();
        PerformOnMainThread(() => HasWifiAdapter = hasWifiAdapter);
    }

    private void StartMeasurementsTimer()
    {
        // Each start creates a fresh token source and stores it in the field so
        // StopMeasurementsTimer can cancel this exact loop.
        var cts = new CancellationTokenSource();
        measurementsTimerCancellationTokenSource = cts;
        Task.Run(() => UpdateMeasurements(cts.Token));
    }

    private void StopMeasurementsTimer()
    {
        // The field is read and set to null before Cancel and Dispose. A second Stop call
        // therefore finds null and does nothing. measurementsState is also cleared, so the next
        // run starts without old state.
        var cts = this.measurementsTimerCancellationTokenSource;
        this.measurementsTimerCancellationTokenSource = null;
        cts?.Cancel();
        cts?.Dispose();
        this.measurementsState = null;
    }

    private async Task ShowInactivityPromptAsync()
    {
	    Log("Inactivity detected. Prompting the user to confirm whether the 4D Scale is still in use");
        // The prompt result has three states: true means the user is active, false means the user
        // said they are inactive, and null means no response.
        var inactivityPromptResult = await PerformInactivityPromptWorkflowAsync();
        if(inactivityPromptResult is true)
        {
	        Log("4D Scale user confirmed as active. Restarting inactivity timer");
	        StartInactivityTracking();
        }
        else
        {
	        var reason = inactivityPromptResult is null ? "No activity detected" : "4D Scale user confirmed as inactive";
	        Log($"{reason}. Shutting down sensors");
            await StartInactiveAsync();
        }
    }

    private async Task StartInactiveAsync()
    {
        // Order of shutdown: devices stop, the drawing is cleared, the hub connection is stopped
        // with pausedState true, the client is dropped, and tracking switches Inactive to true.
        StopDevices();
        PerformOnMainThread(() => {
                                Cube = new();
                            });
        if(senderHubClient is not null)
        {
	        await StopAndCleanupAsync(senderHubClient.Connection, pausedState: true);
        }

        senderHubClient = null;
        StopInactivityTracking();
    }

    public void StopInactive()
    {
        // If the devices need calibration, control passes to HandleCalibrate and the method
        // returns. Devices stay stopped, there is no hub client, and Inactive remains true.
        if(DevicesSupportCalibration() && DevicesNeedCalibration())
        {
            HandleCalibrate();
            return;
        }
        StartDevices();
        senderHubClient = ConstructSenderHubClient(apiOptions.HubUrl);
        if(senderHubClient is not null)
        {
	        // Hub initialization runs in the background without being awaited. ConstructDeviceMeta
	        // is passed as a method group, not called here.
	        _ = Task.Run(() => InitializeSenderHubClientAsync(senderHubClient, ConstructDeviceMeta));
        }
        StartInactivityTracking();
    }

    private void StartInactivityTracking()
    {
        // Both transitions clear the readings in inactivityStatusProvider, so each active or
        // inactive phase starts with no earlier samples.
        inactivityStatusProvider?.ClearReadings();
        Inactive = false;
    }

    private void StopInactivityTracking()
    {
        inactivityStatusProvider?.ClearReadings();
        Inactive = true;
    }

    private void ConfigureUpdateTimer()
    {
        updateTimer.AutoReset = true;
        updateTimer.Enabled = true;
        // The async lambda is an async void event handler. Overlapping ticks are limited by the
        // semaphore in DoUpdateWorkAsync.
        updateTimer.Elapsed += async (object? s, ElapsedEventArgs e) =>
                               {
                                   await DoUpdateWorkAsync();
                               };
    }

    private async Task DoUpdateWorkAsync()
    {
        // Waits at most one second. If another update check or deployment holds the semaphore,
        // this tick returns without doing anything.
        var acquiredLock = await updateSemaphore.WaitAsync(TimeSpan.FromSeconds(1));
        if(!acquiredLock)
        {
            return;
        }
        try
        {
            // ShouldUpdate is reset before the check, so a failed or skipped check leaves it
            // false.
            ShouldUpdate = false;
            var getLatestReleaseResult = await updateService.GetLatestReleaseAsync();
            if (!getLatestReleaseResult.IsSuccessful)
            {
	            LogError(getLatestReleaseResult.Message);
                return;

            }

            var release = getLatestReleaseResult.Data;
            // new Version throws on a malformed string, and finally still releases the semaphore.
            // For example, appVersion "2.4.1" against release "2.5.0" passes both equality guards
            // and goes on to download.
            var currentVersion = new Version(appVersion);
            var latestPublicVersion = new Version(release.Version);

            if(currentVersion > latestPublicVersion)
            {
                Log($"Currently running a version *newer* than the latest public release {latestPublicVersion.ToSmartVersionString()}.");
                return;
            }

            if(currentVersion == latestPublicVersion)
            {
                Log($"Currently running the latest public release. No update available.");
                return;
            }

            Log($"Found update {latestPublicVersion.ToSmartVersionString()}.");

            try
            {
                var downloadUri = new Uri(release.DownloadUrl);
                var isDownloaded = await updateService.DownloadUpdateAsync(downloadUri, latestPublicVersion, Log);
                    
                // ShouldUpdateVersion is set even if the download reports false. ShouldUpdate
                // becomes true only when the download succeeded.
                ShouldUpdateVersion = latestPublicVersion;
                ShouldUpdate = isDownloaded;
            }
            catch(Exception ex)
            {
                LogError($"Error while downloading update: {ex.Message}");
            }
        }
        finally
        {
            updateSemaphore.Release();
        }
    }

    /// <summary>
    /// Unlike DoUpdateWorkAsync, this continues in all three version directions. The comparisons
    /// below only choose a log message, so a downgrade or a re-apply of the same version is also
    /// deployed.
    /// </summary>
    private async Task TriggerDeploymentAsync(Version version)
    {
        var acquiredLock = await updateSemaphore.WaitAsync(TimeSpan.FromSeconds(1));
        if(!acquiredLock)
        {
            return;
        }
        try
        {
            ShouldUpdate = false;
            var getLatestReleaseResult = await updateService.GetReleaseAsync(version.ToSmartVersionString());
            if(!getLatestReleaseResult.IsSuccessful)
            {
	            LogError(getLatestReleaseResult.Message);
                return;
            }

            var release = getLatestReleaseResult.Data;
            var currentVersion = new Version(appVersion);
            var requestedVersion = new Version(release.Version);

            if(currentVersion > requestedVersion)
            {
                Log($"Will *downgrade* to the requested release {requestedVersion.ToSmartVersionString()}.");
            }

            if(currentVersion == requestedVersion)
            {
                Log($"Currently running *the* requested release. Will re-apply version {requestedVersion.ToSmartVersionString()}.");
            }

            if(currentVersion < requestedVersion)
            {
                Log($"Will update to the requested release {requestedVersion.ToSmartVersionString()}.");
            }

            try
            {
                var downloadUri = new Uri(release.DownloadUrl);
                var isDownloaded = await updateService.DownloadUpdateAsync(downloadUri, requestedVersion, Log);
                // A false download result stops the method before HandleUpdateWithVersion runs.
                if(!isDownloaded)
                {
	                LogError($"Error while downloading over-the-air update to version {requestedVersion.ToSmartVersionString()}.");
                    return;
                }
            }
            catch(Exception ex)
            {
                LogError($"Error while downloading over-the-air update to version {requestedVersion.ToSmartVersionString()}: {ex.Message}");
                return;
            }

            try
            {
                // Reached only after a successful download. An exception here is logged, and the
                // finally block still releases the semaphore.
                HandleUpdateWithVersion(requestedVersion);
            }
            catch(Exception ex)
            {
                LogError($"Error while triggering over-the-air update to version {requestedVersion.ToSmartVersionString()}: {ex.Message}");
            }
        }
        finally
        {
            updateSemaphore.Release();
        }
    }
    private void GenerateSvgCubeData(int width, int height)
    {
        // The scene size is recorded even when the drawing is then cleared.
        CubeSceneSize = new Size(width, height); 
        // Zero dimensions still draw. Only a null or any negative value gives an empty Cube.
        if(Dimensions is null || Dimensions.Width < 0 || Dimensions.Height < 0 ||
           Dimensions.Length < 0)
        {
            PerformOnMainThread(() => {
                                    Cube = new();
                                });
            return;
        }
        var svg = GenerateScaleSvg(width, height, Dimensions, dimensionUnit);
        var svgSource = SvgSource.LoadFromSvg(svg);
        PerformOnMainThread(() => {
                                Cube = new() { Source = svgSource };
                            });
    }

    /// <summary>
    /// Generates the main 3D scale box.
    /// </summary>
    /// <param name="x">Width of the scale possible animation.</param>
    /// <param name="y">Height of the scale possible animation.</param>
    /// <param name="dimensions">The dimensions in feet, inches, or centimeters, and whether the dimensions were successfully read from the scale.</param>
    private string GenerateScaleSvg(int x, int y, DimensionsDataContext dimensions, DimensionUnits unit)
    {
        // Converting to inches makes the drawing independent of the selected unit. Each axis is
        // then multiplied by the scale factor for the current model.
        var dimensionsInInches = new Dimensions(unit, dimensions.Width, dimensions.Height, dimensions.Length).InInches();
        var ySize = IsDesktopModel ? 1.7 : 1.26;
        var dimY = dimensionsInInches.Y * ySize;
        var dimX = dimensionsInInches.X * ySize;
        var dimZ = dimensionsInInches.Z * ySize;
        // Uses integer division. For x = 101, center is 50 on the non-desktop model and 42 on the
        // desktop model. For y = 80, y0 is 51 and 46 respectively.
        var center = IsDesktopModel ? x / 2 - 8 : x / 2;
        var y0 = IsDesktopModel ? y / 2 + 6 : y / 2 + 11;

        // a0 sits dimZ above the baseline y0. a1 to a4 are each derived from the previous point
        // using a scaled dimension and the angles 150, 90, 30 and -30. b0 and b1 repeat the
        // 30-degree dimX step from a0 and a1.
        var a0 = new SvgPoint(center, y0 - dimZ);
        var a1 = Isometric.CalculatePoint(a0, dimY, 150);
        var a2 = Isometric.CalculatePoint(a1, dimZ, 90);
        var a3 = Isometric.CalculatePoint(a2, dimX, 30);
        var a4 = Isometric.CalculatePoint(a3, dimY, -30);

        var b0 = Isometric.CalculatePoint(a0, dimX, 30);
        var b1 = Isometric.CalculatePoint(a1, dimX, 30);

        string color;
        // A null PackageDetected is treated the same as false and uses the first palette.
        if(PackageDetected is null || PackageDetected == false)
        {
            color =
                ".darkColor{stop-color:#dddddd;}.topColor{stop-color:#FFFFFF;}.frontColor{stop-color:#dddddd;}.rightColor{stop-color:#FFFFFF;}";
        }
        else
        {
            color =
                ".darkColor{stop-color:#FFFFFF;}.topColor{stop-color:#EEEEEE;}.frontColor{stop-color:#FFFFFF;}.rightColor{stop-color:#EEEEEE;}";
        }
        // In this verbatim interpolated string, doubled quotes produce quotes and doubled braces
        // produce literal CSS braces. Only {color} and the point coordinates are substituted. The
        // front face uses a1-a2-a3-b1, the top face a0-a1-b1-b0, and the right face a3-a4-b0-b1,
        // each filled by its gradient.
        return $@"
<svg xmlns=""http://www.w3.org/2000/svg"" xmlns:xlink=""http://www.w3.org/1999/xlink"" viewBox=""0 0 100 100"">
<defs>
      <linearGradient id=""topGrad"" x1=""0"" x2=""1"" y1=""0"" y2=""0"">
        <stop class=""topColor"" offset=""0%""/>
        <stop class=""darkColor"" offset=""100%""/>
      </linearGradient>

      <linearGradient id=""frontGrad"" x1=""0"" x2=""0"" y1=""0"" y2=""1"">
        <stop class=""frontColor"" offset=""0%""/>
        <stop class=""darkColor"" offset=""100%""/>
      </linearGradient>

      <linearGradient id=""rightGrad"" x1=""0"" x2=""1"" y1=""0"" y2=""1"">
        <stop class=""rightColor"" offset=""0%""/>
        <stop class=""darkColor"" offset=""100%""/>
      </linearGradient>
</defs>
<style type=""text/css"">
    {color}

        #origin{{fill:none;}}
    
    #top  {{fill:url(#topGrad); opacity:0.95;  }}
    #front{{fill:url(#frontGrad); opacity:0.95; }}
    #right{{fill:url(#rightGrad); opacity:0.95; }}
</style>

<polygon id=""front"" points=""{a1.X},{a1.Y} {a2.X},{a2.Y} {a3.X},{a3.Y} {b1.X},{b1.Y}""/>
<polygon id=""top""   points=""{a0.X},{a0.Y} {a1.X},{a1.Y} {b1.X},{b1.Y} {b0.X},{b0.Y}""/>
<polygon id=""right"" points=""{a3.X},{a3.Y} {a4.X},{a4.Y} {b0.X},{b0.Y} {b1.X},{b1.Y}""/>
<path id=""origin"" class=""st8"" d=""M50,50""/>
</svg>
";
    }

	#region Filtering
    public string SelectedFilter
    {
        get => presentationOptions.SelectedFilter;
        // The setter body clears the input box first, then stores and saves the choice, closes the
        // dropdown, and adjusts the input layout for the Product filter.
        set => this.RaiseAndSetIfChanged(() => presentationOptions.SelectedFilter, d => {
	                                                                                   ClearInputBox();
                                                                                       presentationOptions.SelectedFilter = d;
                                                                                       SaveAppSettings();
                                                                                       FiltersDropdownVisibility = false;
                                                                                       HandleSelectedFilterValue(d);
                                                                                   }, value);
    }

    public string SelectedMeasurementFilter
    {
        get => presentationOptions.SelectedMeasurementFilter;
        // Same sequence as SelectedFilter, without the layout change.
        set => this.RaiseAndSetIfChanged(() => presentationOptions.SelectedMeasurementFilter, d => {
	                                                                                               ClearInputBox();
	                                                                                               presentationOptions.SelectedMeasurementFilter = d;
	                                                                                               SaveAppSettings();
	                                                                                               MeasurementFiltersDropdownVisibility = false;
                                                                                               }, value);
    }

    public bool AutoSubmit
    {
        get => presentationOptions.AutoSubmit;
        // Stored only in presentationOptions. Unlike the two filter setters, this setter does not
        // call SaveAppSettings.
        set => this.RaiseAndSetIfChanged(() => presentationOptions.AutoSubmit, d => {
	                                                                                   presentationOptions.AutoSubmit = d;

                                                                                   }, value);
    }
    public int InputBoxColumn
    {
        get => inputBoxColumn;
        set => this.RaiseAndSetIfChanged(ref inputBoxColumn, value);
    }

    public int InputBoxMaxWidth
    {
        get => inputBoxMaxWidth;
        set => this.RaiseAndSetIfChanged(ref inputBoxMaxWidth, value);
    }

    public bool SecondaryLogReadingsButtonEnabled
    {
        get => secondaryLogReadingsButtonEnabled;
        set => this.RaiseAndSetIfChanged(ref secondaryLogReadingsButtonEnabled, value);
    }

    /// <summary>
    /// A new list is built on every get, in enum declaration order. These display strings are the
    /// values SelectedFilter holds and HandleInputBoxChanged compares against.
    /// </summary>
    public IEnumerable<string> AvailableFilters => Enum.GetValues(typeof(ReadingLogFilter))
                                                       .Cast<ReadingLogFilter>().AsEnumerable()
                                                       .Select(f => f.ToDisplayFast()).ToList();

    public IEnumerable<string> ProductMeasurementFilters => Enum.GetValues(typeof(ProductMeasurementFilter))
                                                                .Cast<ProductMeasurementFilter>().AsEnumerable()
                                                                .Select(f => f.ToDisplayFast()).ToList();
    
    public string FilterInput
    {
        get => filterInput;
        set {
	        this.RaiseAndSetIfChanged(ref filterInput, value);
	        // An empty value schedules nothing. This is why ClearInputBox does not start another
	        // save.
	        if (!string.IsNullOrEmpty(value))
	        {
		        // The captured value is handed to HandleInputBoxChanged after the 500 delay. The
		        // shared inputCompletedCancellationTokenSource is passed by ref.
		        this.ThrottlePropertyChanged(500, ref inputCompletedCancellationTokenSource, () => HandleInputBoxChanged(value));
	        }
        }
    }

    public bool FiltersDropdownVisibility
    {
        get => filtersDropdownVisibility;
        set => this.RaiseAndSetIfChanged(ref filtersDropdownVisibility, value);
    }

    public bool MeasurementFiltersDropdownVisibility
    {
        get => measurementFiltersDropdownVisibility;
        set => this.RaiseAndSetIfChanged(ref measurementFiltersDropdownVisibility, value);
    }

    public IBrush InputBoxBorderColor
    {
        get => inputBoxBorderColor;
        set => this.RaiseAndSetIfChanged(ref inputBoxBorderColor, value);
    }
    #endregion

    #region AppIntegration

    /// <summary>
    /// True when connected to a EvnoLia App Integration.
    /// False when unable to connect to the Required App Integration.
    /// Null when unable to check the connection status of the Required App Integration. 
    /// </summary>
    public bool? AppIntegrationConnectionStatus
    {
        get => appIntegrationConnectionStatus;
        set => this.RaiseAndSetIfChanged(ref appIntegrationConnectionStatus, value);
    }
    #endregion

    #region Package Log

    public void PerformSaveReading()
    {
        // The input is cleared before saving. Setting it empty does not schedule another handler
        // call.
        ClearInputBox();
        TryExecuteTopLevelOperation(async () => {
                        try
                        {
	                        // The second argument is always null. The ! on reference only silences
	                        // the nullability warning; a null value is still passed at run time.
	                        var result = await SaveLogReadingAsync(order, null, product, rma, reference!, Constants.LogReadingFeatureButton);
                            // Turns an unsuccessful result into an exception, so failed saves take
                            // the same catch path as thrown errors.
                            result.ThrowIfUnsuccessful();
                        }
                        catch(Exception e)
                        {
	                        Log($"Error saving reading: {e.Message}", true);
                            var message = ResolvePromptMessage(e);
                            await PerformErrorPromptWorkflowAsync(message);
                            await FlashBorderFailedAsync();
                        }
                        finally
                        {
                            // Runs after both success and failure, so the next reading starts with
                            // all four fields null.
                            ResetFilters();
                        }
                    });
    }

    #endregion

    #region Filtering

    private void HandleInputBoxChanged(string value)
    {
        // Values build up across filter switches until a save resets them. For example, "A1" typed
        // under Order and then "P9" under Product leave both order and product set when AutoSubmit
        // is off.
        if(SelectedFilter == ReadingLogFilter.Order.ToDisplayFast())
        {
            order = value;
        }
        else if(SelectedFilter == ReadingLogFilter.Product.ToDisplayFast())
        {
            product = value;
        }
        else if(SelectedFilter == ReadingLogFilter.Rma.ToDisplayFast())
        {
            rma = value;
        }
        else if(SelectedFilter == ReadingLogFilter.Reference.ToDisplayFast())
        {
            reference = value;
        }
        else
        {
            // Any SelectedFilter string that is not one of these four display values throws
            // instead of being ignored.
            throw new ApplicationException($"Unrecognised Log Reading Filter: {SelectedFilter}");
        }
        
        // With AutoSubmit on, each throttled entry is saved at once and then reset, so only one
        // field is filled per save.
        if (AutoSubmit)
        { 
            PerformSaveReading();
        }
    }

    private void ResetFilters()
    {
        order = null;
        product = null;
        rma = null;
        reference = null;
    }

    private void ClearInputBox()
    {
        FilterInput = string.Empty;
    }

    private async Task FlashBorderSuccessAsync()
    {
        PerformOnMainThread(() => { InputBoxBorderColor = Brushes.Green; });
        await EventuallyHideBorderAsync();
    }

    private async Task FlashBorderFailedAsync()
    {
        PerformOnMainThread(() => { InputBoxBorderColor = Brushes.Red; });
        await EventuallyHideBorderAsync();
    }

    private async Task EventuallyHideBorderAsync()
    {
        // After the first tick, the brush is set to transparent and the timer is disposed. The
        // next WaitForNextTickAsync then returns false and the loop ends. The highlight therefore
        // lasts one borderHighlightPeriod, and the using disposal afterwards is a repeat Dispose.
        using var savedReadingStateTimer = new PeriodicTimer(borderHighlightPeriod);
        while (await savedReadingStateTimer.WaitForNextTickAsync())
        {
            PerformOnMainThread(() => { InputBoxBorderColor = Brushes.Transparent; });
            savedReadingStateTimer.Dispose();
        }
    }

    private void HandleSelectedFilterValue(string value)
    {
        // Choosing Product switches to the narrow input layout. Any other filter calls
        // RevertSelectedFilterProduct.
        if (value == ReadingLogFilter.Product.ToDisplayFast())
        {
            HandleSelectedFilterProduct();
            return;
        }

        RevertSelectedFilterProduct();
    }

    private void HandleSelectedFilterProduct()
    {
        // Moves the input box to column 1, limits it to InputBoxShortWidth, and enables the
        // secondary log-readings button.
        InputBoxColumn = 1;
        InputBoxMaxWidth = InputBoxShortWidth;
        SecondaryLogReadingsButtonEnabled = true;
    }
    #endregion
}
