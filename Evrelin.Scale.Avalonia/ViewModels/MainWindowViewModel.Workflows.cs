/*
 * Drives the main window's workflows: it pushes scale readings and device state to a SignalR hub,
 * manages the tare, opens modal dialogs, resets or powers off the device, resolves scanned orders
 * and barcodes through a remote API, runs calibration and initializes hardware. Each UpdateSignalR
 * method returns early when the hub client is null or disconnected, and passes every hub result to
 * ThrowIfUnsuccessful, so callers get exceptions rather than result objects. The reset, power and
 * calibration workflows stop the devices and wait 100 ms before acting. Calibration later restarts
 * the devices with a zeroed tare. Order and product lookups return the single match, open a picker
 * dialog when there are several, and throw when there are none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Threading;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Api.Client.SignalR.Extensions;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Models.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Extensions;
using Melterex.Rest.ResponseModels;
using ReactiveUI;
using EvnoLia.Net.Http.Models;
using EvnoLia.Results;
using System.Device.Gpio;

namespace Evrelin.Scale.Avalonia.ViewModels;

public partial class MainWindowViewModel : ViewModelBase, IActivatableViewModel
    , IPreferencesView, IAccountView, INetworkView, ICalibrationView
    , IOrderPackagesView, IProductsView, INotActivatedView
{
    /// <summary>
    /// Sends one reading to the hub as a sequence of awaited calls. Weight is converted to
    /// WeightUnit, and dimensions are converted to DimensionUnit and passed through Truncate(4).
    /// Dimensional weight is always sent, and package detection is sent only when it is known.
    /// Because the calls run one after another, a failed weight call throws before the dimensions
    /// or dimensional weight are sent.
    /// </summary>
    private async Task UpdateSignalR(
        Weight weight, Dimensions dimensions, DimensionalWeight dimensionalWeight
        , DimensionalFactorValue dimensionalFactorValue, bool? packageDetected)
    {
        // Without a connected hub there is nowhere to publish, so the reading is dropped silently
        // rather than queued.
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        if (weight is not null)
        {
            (await senderHubClient.GotWeightAsync(machineIdProvider.MachineCrc, weight.In(WeightUnit)))
                .ThrowIfUnsuccessful();
        }

        // A null weight or null dimensions skips only that call, so a device without a dimensioner
        // can still report weight.
        if (dimensions is not null)
        {
            (await senderHubClient.GotDimensionsAsync(
                    machineIdProvider.MachineCrc, dimensions.In(DimensionUnit).Truncate(4)))
                .ThrowIfUnsuccessful();
        }

        (await senderHubClient.GotDimensionalWeightAsync(
                machineIdProvider.MachineCrc, dimensionalWeight ?? DimensionalWeightFactory.Empty(dimensionalFactorValue)))
            .ThrowIfUnsuccessful();

        // A null packageDetected means no detector reading, which is different from false (no
        // package). Only the non-null case is sent.
        if (packageDetected.HasValue)
        {
            (await senderHubClient.PackageDetectionAsync(machineIdProvider.MachineCrc, packageDetected.Value))
                .ThrowIfUnsuccessful();
        }
    }

    private async Task UpdateSignalRForTareCalculating()
    {
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        (await senderHubClient.TareCalculatingAsync(machineIdProvider.MachineCrc))
            .ThrowIfUnsuccessful();
    }

    private async Task UpdateSignalRForTareCalculated(Weight tare)
    {
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        (await senderHubClient.TareCalculatedAsync(machineIdProvider.MachineCrc, tare))
            .ThrowIfUnsuccessful();
    }

    /// <summary>
    /// Sends a null payload when the exception is null; otherwise the exception is converted with
    /// ToUnhandledException before sending.
    /// </summary>
    private async Task UpdateSignalRForScaleInterrupted(Exception exception)
    {
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        (await senderHubClient.ScaleInterruptedAsync(
                machineIdProvider.MachineCrc
                , exception?.ToUnhandledException()))
            .ThrowIfUnsuccessful();
    }

    private async Task UpdateSignalRForDimensionerInterrupted(Exception exception)
    {
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        (await senderHubClient.DimensionerInterruptedAsync(
                machineIdProvider.MachineCrc
                , exception?.ToUnhandledException()))
            .ThrowIfUnsuccessful();
    }

    /// <summary>
    /// Reports a dimensioner error message through the same DimensionerInterruptedAsync hub call
    /// used for dimensioner exceptions.
    /// </summary>
    private async Task UpdateSignalRForDimensionerError(string message)
    {
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        // Wraps the plain message in an UnhandledException with a null second argument; a null
        // message is sent as a null payload.
        UnhandledException unhandledException = message is null ? null : new(message, null);

        (await senderHubClient.DimensionerInterruptedAsync(
                machineIdProvider.MachineCrc,
                unhandledException))
            .ThrowIfUnsuccessful();
    }

    private async Task UpdateSignalRForPackageDetectorInterrupted(Exception exception)
    {
        if (senderHubClient is null || !senderHubClient.IsConnected())
        {
            return;
        }

        (await senderHubClient.PackageDetectorInterruptedAsync(
                machineIdProvider.MachineCrc
                , exception?.ToUnhandledException()))
            .ThrowIfUnsuccessful();
    }

    /// <summary>
    /// Clears the weight through PerformAsync so that both properties are reset together inside the
    /// same delegate.
    /// </summary>
    private void ClearWeight()
    {
        PerformAsync(
            () =>
            {
                Weight = null;
                HaveWeight = false;
            });
    }

    /// <summary>
    /// Works only on a scale that implements ITareable and reports taring support. It calculates a
    /// tare, saves it to the container options and refreshes the data.
    /// </summary>
    private void ReadTara()
    {
        if (scale is not ITareable tareable)
        {
            return;
        }

        if (!tareable.DeviceSupportsTaring)
        {
            return;
        }

        Weight tare = tareable.CalculateTare();

        // A failed save is logged and not rethrown, so RefreshData still runs and the calculated
        // tare stays in effect for this session.
        try
        {
            writableContainerOptions.Update(options => options.Tare = tare.ToMutable());
        }
        catch (Exception ex)
        {
            LogError($"Could not save the tare: {ex.Message}");
        }

        RefreshData();
    }

    /// <summary>
    /// Applies the same two guards as ReadTara. It leaves the stored tare in the options unchanged
    /// and clears only the device tare.
    /// </summary>
    private void ZeroOutTara()
    {
        if (scale is not ITareable tareable)
        {
            return;
        }

        if (!tareable.DeviceSupportsTaring)
        {
            return;
        }

        tareable.ZeroOutTare();

        RefreshData();
    }

    private void RestoreLastTara()
    {
        if (scale is not ITareable tareable)
        {
            return;
        }

        if (!tareable.DeviceSupportsTaring)
        {
            return;
        }

        // Restores the tare saved by ReadTara. When no tare is saved, the null falls through to
        // Weight.Zero on the next line, so the device ends up untared instead of failing.
        Weight tare = containerOptions.Tare?.ToRecord();

        tareable.SetTare(tare ?? global::Evrelin.Scale.Core.Records.Weight.Zero);

        RefreshData();
    }

    private Task PerformQrCodeWorkflowAsync()
    {
        return this.ShowDialogAsync<QrCodeWindowViewModel, bool>(ViewFactory.QrCode,
            (_, viewModel) =>
            {
                viewModel.DeviceWebUrl = DeviceWebUrl;
                // The Uri constructor throws if DeviceWebUrl is null or not an absolute URI, and
                // the dialog setup then fails.
                Uri uri = new(DeviceWebUrl);
                viewModel.DeviceWebUrlWithoutScheme = uri.WithoutScheme();
            });
    }

    private Task PerformLogCodeWorkflowAsync()
    {
        return this.ShowDialogAsync<LogWindowViewModel, bool>(ViewFactory.Log,
            (_, viewModel) =>
            {
                // Hands the dialog this view model's LogItems collection itself, not a snapshot.
                viewModel.LogItems = LogItems;
            });
    }

    private Task PerformSubscribersCodeWorkflowAsync()
    {
        return this.ShowDialogAsync<SubscribersWindowViewModel, bool>(ViewFactory.Subscribers,
            (_, viewModel) =>
            {
                viewModel.SubscribedReceivers = SubscribedReceivers;
            });
    }

    private Task PerformNetworkingCodeWorkflowAsync()
    {
        return this.ShowDialogAsync<NetworkingWindowViewModel, bool>(ViewFactory.Networking,
            (_, viewModel) =>
            {
                // Passes this instance as the dialog's INetworkView, so the dialog works against
                // this view model's networking members.
                viewModel.NetworkView = this;
            });
    }

    private Task PerformSystemNetworkingCodeWorkflowAsync()
    {
        return this.ShowDialogAsync<SystemNetworkingWindowViewModel, bool>(ViewFactory.SystemNetworking);
    }

    private Task PerformSettingsCodeWorkflowAsync()
    {
        return this.ShowDialogAsync<SettingsWindowViewModel, bool>(ViewFactory.Settings, ConfigureSettingsWindow);
    }

    private Task<bool?> PerformInactivityPromptWorkflowAsync()
    {
        return this.ShowDialogAsync<InactivityPromptWindowViewModel, bool?>(ViewFactory.InactivityPrompt);
    }

    private Task<OrderPackage> PerformOrderPackagesWorkflowAsync(
        IEnumerable<OrderPackage> orderPackages)
    {
        return this.ShowDialogAsync<OrderPackagesWindowViewModel, OrderPackage>(ViewFactory.OrderPackages,
            (window, viewModel) =>
            {
                // OrderPackagesView is set to this instance, so AllPackages below is this view
                // model's own collection. It is cleared and then filled, keyed by package ID,
                // before the picker shows it.
                viewModel.OrderPackagesView = this;
                viewModel.OrderPackagesView.AllPackages.Clear();
                viewModel.OrderPackagesView.AllPackages.HydrateBy(orderPackages,
                    package => package.ID);
            });
    }

    private Task<ProductByBarcodeMatch> PerformProductsWorkflowAsync(
        IEnumerable<ProductByBarcodeMatch> products)
    {
        return this.ShowDialogAsync<ProductsWindowViewModel, ProductByBarcodeMatch>(ViewFactory.Products,
            (window, viewModel) =>
            {
                viewModel.ProductsView = this;
                // Same pattern as the order picker: this view model's product list is replaced
                // with the matches, keyed by Sku.
                viewModel.ProductsView.AllProducts.Clear();
                viewModel.ProductsView.AllProducts.HydrateBy(products,
                    product => product.Sku);
            });
    }

    private Task PerformErrorPromptWorkflowAsync(string message)
    {
        return this.ShowDialogAsync<ErrorPromptWindowViewModel, bool>(ViewFactory.ErrorPrompt
            , (window, viewModel) =>
            {
                // A null message is shown as an empty string instead of being passed to the dialog
                // as null.
                viewModel.Error = message ?? string.Empty;
            });
    }

    /// <summary>
    /// Keeps at most one not-activated dialog open. While the window reference is set, further
    /// calls return a completed task instead of stacking dialogs.
    /// </summary>
    private Task PerformNotActivatedWorkflowAsync()
    {
        if (notActivatedWindow is not null)
        {
            return Task.CompletedTask;
        }

        return this.ShowDialogAsync<NotActivatedWindowViewModel, bool>(ViewFactory.NotActivated,
            (window, viewModel) =>
            {
                notActivatedWindow = window;
                // Clearing the reference when the window closes lets a later call open the dialog
                // again.
                window.Closed += (_, _) => notActivatedWindow = null;
                viewModel.NotActivatedView = this;
            });
    }

    /// <summary>
    /// Runs after the devices are stopped and a short pause. It applies each reset option in the
    /// order given, then restarts the app. An unknown option is logged and skipped, and an empty
    /// sequence simply restarts the app.
    /// </summary>
    private async Task DeviceResetAsync(IEnumerable<ResetOptions> resetOptions)
    {
        StopDevices();
        await Task.Delay(100);

        foreach (ResetOptions options in resetOptions)
        {
            Log($"Performing reset option {options}...");

            switch (options)
            {
                case ResetOptions.Team:
                    await deviceResetService.ResetTeamAsync();
                    break;
                case ResetOptions.UserPreferences:
                    await deviceResetService.ResetUserPreferencesAsync();
                    break;
                case ResetOptions.HardwareCalibration:
                    await deviceResetService.ResetHardwareCalibrationAsync();
                    break;
                default:
                    LogError($"{options} is an invalid reset option!");
                    break;
            }
        }

        Log("Restarting app...");
        await devicePowerOffService.RestartAppAsync();
    }

    /// <summary>
    /// Stops the devices before acting so that they are not left mid-read. An unrecognized power
    /// level is only logged, and the app keeps running.
    /// </summary>
    private async Task DevicePowerOffAsync(PowerLevel powerLevel)
    {
        StopDevices();
        await Task.Delay(100);
        Log($"Performing power action: {powerLevel}...");

        switch (powerLevel)
        {
            case PowerLevel.RestartApp:
                await devicePowerOffService.RestartAppAsync();
                break;
            case PowerLevel.RestartDevice:
                await devicePowerOffService.RestartDeviceAsync();
                break;
            case PowerLevel.ShutdownDevice:
                await devicePowerOffService.ShutdownAsync();
                break;
            default:
                LogError($"{powerLevel} is an invalid action!");
                break;
        }
    }

    /// <summary>
    /// Rather than adding the joining receiver locally, it reloads the whole subscriber list from
    /// the hub.
    /// </summary>
    private async Task ReceiverJoinedAsync(ReceiverMeta receiver)
    {
        Log("A new receiver has joined: " + receiver.DisplayName);
        await LoadSubscribedReceiversAsync();
    }

    private async Task ReceiverLeftAsync(ReceiverMeta receiver)
    {
        Log("A receiver left: " + receiver.DisplayName);
        await LoadSubscribedReceiversAsync();
    }

    private async Task<Result> AddImageToLoggedReadingAsync(
        string loggedReadingId)
    {
        return ResultFactory.Success();
    }

    /// <summary>
    /// Builds a Bearer token from the stored integration key. A null key returns an error result
    /// instead of throwing.
    /// </summary>
    private async Task<Result<AuthToken>> ResolveAuthTokenAsync()
    {
        if (appIntegrationApiKey is null)
        {
            return ResultFactory.Error<AuthToken>("No App Integration API Key received from Cloud!");
        }

        return ResultFactory.Success(new AuthToken("Bearer", appIntegrationApiKey));
    }

    private Task<Result<IEnumerable<OrderPackage>>> ResolveScannedOrderPackages(AuthToken authToken, string order)
    {
        return scale4DApiClient.FetchOrderPackagesAsync(apiOptions.WeighingServiceUrl, authToken, order);
    }

    public Task<Result<IEnumerable<ProductByBarcodeMatch>>> ResolveBarcodeProducts(AuthToken authToken, string barcode)
    {
        return scale4DApiClient.FetchProductsByBarcodeAsync(apiOptions.WeighingServiceUrl, authToken, barcode);
    }

    /// <summary>
    /// Fetches the packages for an order. A failed fetch throws with the full error text. With
    /// several packages, for example three, the picker dialog decides, and its result may be null.
    /// With exactly one package, that package is returned. With zero packages, it throws.
    /// </summary>
    private async Task<OrderPackage> ResolveSelectedPackageAsync(AuthToken authToken, string order)
    {
        Result<IEnumerable<OrderPackage>> result = await ResolveScannedOrderPackages(authToken, order);

        if (!result.IsSuccessful)
        {
            throw new ApplicationException(result.ToFullErrorString());
        }

        IEnumerable<OrderPackage> orderPackages = result.Data;
        int itemCount = orderPackages.Count();

        if (itemCount > 1)
        {
            OrderPackage orderPackage = await PerformOrderPackagesWorkflowAsync(orderPackages);

            if (orderPackage is null)
            {
                return null;
            }

            return orderPackage;
        }

        return itemCount == 1 ? orderPackages.First() : throw new ApplicationException($"Order {order} has no packages.");
    }

    /// <summary>
    /// Mirrors ResolveSelectedPackageAsync for barcodes, except the picker's result is returned
    /// directly, null included.
    /// </summary>
    private async Task<ProductByBarcodeMatch> ResolveSelectedProductAsync(AuthToken authToken, string barcode)
    {
        Result<IEnumerable<ProductByBarcodeMatch>> result = await ResolveBarcodeProducts(authToken, barcode);

        if (!result.IsSuccessful)
        {
            throw new ApplicationException(result.ToFullErrorString());
        }

        IEnumerable<ProductByBarcodeMatch> products = result.Data;
        int itemCount = products.Count();

        if (itemCount > 1)
        {
            return await PerformProductsWorkflowAsync(products);
        }

        return itemCount == 1 ? products.First() : throw new ApplicationException($"Barcode {barcode} matches no products.");
    }

    /// <summary>
    /// Refreshes the subscriber list from the hub. It only needs a non-null client, not a
    /// connection check, and a failed listing is logged and leaves the current list untouched.
    /// </summary>
    private async Task LoadSubscribedReceiversAsync()
    {
        if (senderHubClient is null)
        {
            return;
        }

        Result<IEnumerable<ReceiverMeta>> result =
            await ListSubscribedReceiversAsync(senderHubClient);

        if (!result.IsSuccessful)
        {
            Log("Could not list subscribed receivers: " + result.Message);
            return;
        }

        IEnumerable<ReceiverMeta> receivers = result.Data;

        // Only Platform and ProductName are copied into the displayed contexts. The data contexts
        // are built before switching to the main thread, so only the collection update runs there.
        List<ReceiverMetaDataContext> dataContexts = receivers.Select(
            receiver => new ReceiverMetaDataContext()
            {
                Platform = receiver.Platform,
                ProductName = receiver.ProductName,
            }).ToList();

        // SubscribedReceivers is bound to the UI, so clearing and refilling it is marshalled to
        // the main thread.
        PerformOnMainThread(() =>
        {
            SubscribedReceivers.Clear();
            dataContexts.ForEach(receiver =>
            {
                SubscribedReceivers.Add(receiver);
            });
        });

        LogSubscribedReceivers(receivers);
    }

    /// <summary>
    /// Cancels any earlier calibration's token, stops the devices and inactivity tracking, and then
    /// opens the calibration dialog under a semaphore. The semaphore is released in finally even if
    /// the dialog throws.
    /// </summary>
    private async Task PerformCalibrationWorkflowAsync(bool autoStart)
    {
        // Cancelling the previous source before replacing it signals any view still holding the
        // old token.
        calibrationCancellationTokenSource?.Cancel();
        calibrationCancellationTokenSource = new();

        StopDevices();
        StopInactivityTracking();
        await Task.Delay(100);

        // If another calibration holds the semaphore for more than one second, this call returns
        // without showing the dialog.
        if (!await calibrationSemaphore.WaitAsync(TimeSpan.FromSeconds(1)))
        {
            return;
        }

        bool? result;

        try
        {
            result = await this.ShowDialogWithViewAsync<ICalibrateDevicesView, CalibrateDevicesWindowViewModel
                , bool?>(ViewFactory.CalibrateDevices,
                (window, view, viewModel) =>
                {
                    // The view receives the fresh token, so the next calibration request can
                    // cancel this one.
                    view.WithCancellationToken(calibrationCancellationTokenSource.Token);
                    viewModel.UseSimulatedDevices = UseSimulatedDevices;
                    viewModel.CalibrationView = this;

                    if (senderHubClient is not null)
                    {
                        viewModel.UseSignalR(senderHubClient);
                    }

                    // With autoStart, calibration begins as soon as the dialog is configured,
                    // without user input.
                    if (autoStart)
                    {
                        view.PerformCalibration();
                    }
                });
        }
        finally
        {
            calibrationSemaphore.Release();
        }

        // A null dialog result returns here, before the devices and inactivity tracking are
        // restarted below.
        if (!result.HasValue)
        {
            return;
        }

        await Task.Delay(100);

        // Only a true result pushes the device update to the hub. The push is started through
        // PerformAsync and not awaited, so device restart does not wait on the network.
        if (result.Value)
        {
            PerformAsync(UpdateSignalRForDeviceAsync);
        }

        // Devices restart with TareAction.ZeroOut, so the first reading after calibration starts
        // from a zero tare.
        StartDevices(TareAction.ZeroOut);
        StartInactivityTracking();
    }

    /// <summary>
    /// Asks the hub to flip exposure by sending the negation of isDeviceExposed. This method does
    /// not change isDeviceExposed itself, and a failure is only logged.
    /// </summary>
    private async Task ChangeExposedOptionForDeviceAsync()
    {
        if (senderHubClient is null)
        {
            return;
        }

        Result result = await senderHubClient.ChangeExposedOptionForDeviceAsync(
            machineIdProvider.MachineCrc, machineIdProvider.MachineId, !isDeviceExposed);

        if (!result.IsSuccessful)
        {
            Log("Could not change exposed option: " + result.Message);
            return;
        }
    }

    private ContainerOptions ResolveContainerOptions() => containerOptions;

    /// <summary>
    /// Picks the real scale options by sensor kind. A missing hardware key or kind falls back to
    /// the Kern options. A kind outside the listed values throws.
    /// </summary>
    private CommonScaleOptionsBase ResolveRealCommonScaleOptions()
    {
        return hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.Kern => kernScaleV1Options,
            WeightSensorKind.Ads => adsScaleV2Options,
            WeightSensorKind.Usb => usbScaleV2Options,
            WeightSensorKind.Uart => uartScaleV2Options,
            _ => throw (hardwareKey?.WeightSensorKind).DetectedUnknownKindException()
        };
    }

    /// <summary>
    /// Only Usb and Uart sensors have options for simulated use. Kern, Ads and a missing kind
    /// return null.
    /// </summary>
    private CommonScaleOptionsBase ResolveMockCommonScaleOptions()
    {
        return hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.Kern => null,
            WeightSensorKind.Ads => null,
            WeightSensorKind.Usb => usbScaleV2Options,
            WeightSensorKind.Uart => uartScaleV2Options,
            _ => throw (hardwareKey?.WeightSensorKind).DetectedUnknownKindException()
        };
    }

    /// <summary>
    /// Simulated mode skips GPIO and NFC entirely. Each device is then created only if the device
    /// reports having that sensor, so the corresponding property keeps its previous value
    /// otherwise.
    /// </summary>
    private void InitializeDevices(bool useSimulatedDevices)
    {
        if (useSimulatedDevices)
        {
            Log("Not initializing GPIO controller.");
            Log("Not initializing simulated NFC.");
        }
        else
        {
            TryInitializeGpioController();
            TryInitializeRealNfcDevice();
        }

        if (DeviceHasWeightSensor)
        {
            Scale = TryInitializeWeightSensor(useSimulatedDevices);
        }

        if (DeviceHasDimensioner)
        {
            Dimensioner = TryInitializeDimensioner(useSimulatedDevices);
        }

        if (DeviceHasPackageDetector)
        {
            PackageDetector = TryInitializePackageDetector(useSimulatedDevices);
        }
    }

    /// <summary>
    /// Does nothing off a Raspberry Pi. On a Pi, only PlatformNotSupportedException is translated
    /// into NotSupportedException, and any other exception from the constructor propagates
    /// unchanged.
    /// </summary>
    private void TryInitializeGpioController()
    {
        if (!OperatingSystemHelper.IsRunningOnRaspberryPi)
        {
            return;
        }

        Log("Initializing GPIO controller...");

        try
        {
            controller = new GpioController();
        }
        catch (PlatformNotSupportedException)
        {
            throw new NotSupportedException("GPIO is not supported on this system.");
        }
    }

    /// <summary>
    /// Runs the NFC init script with a short link built from the machine CRC. WaitForExit blocks
    /// the calling thread until the script ends, and the null-conditional skips the wait when no
    /// process is returned.
    /// </summary>
    private void TryInitializeRealNfcDevice()
    {
        if (nfcOptions.IsEmpty)
        {
            Log("Not initializing NFC (no options found)");
            return;
        }

        Log("Starting NFC initialization script...");
        string shortLink = Constants.ShortLinkNfcUrl(machineId.Crc);

        try
        {
            nfcOptions.StartInitBashScriptProcessOrDefault(shortLink)?.WaitForExit();
        }
        catch (Exception e)
        {
            Log("Error initializing NFC: " + e.Message);
        }
    }
}
