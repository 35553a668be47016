/*
 * Part of the main window view model that turns UI and remote requests into device, update,
 * calibration and shutdown operations, and exposes the bindable state those operations fill.
 * Public and private Handle methods wrap the real work in TryExecuteTopLevelOperation or
 * TryExecute, so failures go through the shared error path instead of escaping to the caller.
 * StartDevices and StopDevices bracket the device lifetime: devices are built, wired to event
 * handlers, run and then polled by the measurements timer, and StopDevices undoes this and clears
 * the readings. UpdateViewModel converts raw readings into the chosen units and sets the bound
 * properties and their Have flags together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using ReactiveUI;
using EvnoLia.Results;
using Evrelin.Scale.Api.Client;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Common;
using Evrelin.Scale.Common.Contracts;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Enums.Extensions;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.External;
using Evrelin.Scale.Linux;
using Evrelin.Scale.Network.Bash;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Mock;
using Evrelin.Scale.RaspberryPi;
using Evrelin.Scale.Rest.ResponseModels;
using Evrelin.Scale.Services.Models;
using Melterex.Rest.ResponseModels;

namespace Evrelin.Scale.Avalonia.ViewModels;

public partial class MainWindowViewModel : ViewModelBase, IActivatableViewModel, IPreferencesView, IAccountView, INetworkView, ICalibrationView, IOrderPackagesView, IProductsView, INotActivatedView
{
    public ObservableCollection<OrderPackage> AllPackages => allPackages;
    public string? SourceBarcode {
        get => sourceBarcode;
        set => this.RaiseAndSetIfChanged(ref sourceBarcode, value);
    }
    public ObservableCollection<ProductByBarcodeMatch> AllProducts => allProducts;

    public bool ShouldUpdate {
        get => shouldUpdate;
        set => this.RaiseAndSetIfChanged(ref shouldUpdate, value);
    }

    public Version? ShouldUpdateVersion {
        get => shouldUpdateVersion;
        set => this.RaiseAndSetIfChanged(ref shouldUpdateVersion, value);
    }

    public CensoredSimpleAccount? Account {
        get => account;
        set => this.RaiseAndSetIfChanged(ref account, value);
    }

    public bool UseSimulatedDevices {
        get => useSimulatedDevices;
        set => this.RaiseAndSetIfChanged(ref useSimulatedDevices, value);
    }

    public bool ShowRealTimeReadings {
        get => showRealTimeReadings;
        set => this.RaiseAndSetIfChanged(ref showRealTimeReadings, value);
    }

    public ScaleStatus ScaleStatus {
        get => scaleStatus;
        set => this.RaiseAndSetIfChanged(ref scaleStatus, value);
    }

    public DimensionerStatus DimensionerStatus {
        get => dimensionerStatus;
        set => this.RaiseAndSetIfChanged(ref dimensionerStatus, value);
    }

    public PackageDetectorStatus PackageDetectorStatus {
        get => packageDetectorStatus;
        set => this.RaiseAndSetIfChanged(ref packageDetectorStatus, value);
    }

    public uint ScaleEventId {
        get => scaleEventId;
        set => this.RaiseAndSetIfChanged(ref scaleEventId, value);
    }

    public uint DimensionerEventId {
        get => dimensionerEventId;
        set => this.RaiseAndSetIfChanged(ref dimensionerEventId, value);
    }

    public uint PackageDetectorEventId {
        get => packageDetectorEventId;
        set => this.RaiseAndSetIfChanged(ref packageDetectorEventId, value);
    }

    /// <summary>
    /// Setting the unit also recomputes WeightMeasuredInPounds, so the two values stay in step; the
    /// flag is true only for WeightUnits.Pounds.
    /// </summary>
    public WeightUnits WeightUnit {
        get => weightUnit;
        set {
            this.RaiseAndSetIfChanged(ref weightUnit, value);
            WeightMeasuredInPounds = value == WeightUnits.Pounds;
        }
    }

    public bool WeightMeasuredInPounds {
        get => weightMeasuredInPounds;
        set => this.RaiseAndSetIfChanged(ref weightMeasuredInPounds, value);
    }

    /// <summary>
    /// ShowDimensionDecimals is derived from this unit and has no setter of its own, so the change
    /// notification for it is raised here by hand.
    /// </summary>
    public DimensionUnits DimensionUnit {
        get => dimensionUnit;
        set {
            this.RaiseAndSetIfChanged(ref dimensionUnit, value);
            this.RaisePropertyChanged(nameof(ShowDimensionDecimals));
        }
    }

    /// <summary>
    /// Read straight from the current DimensionalFactor context, so it reflects whatever factor
    /// source that context holds.
    /// </summary>
    public DimensionalFactor DimensionalFactorUnit => dimensionalFactor.Source.Factor;

    /// <summary>
    /// Backed by presentationOptions rather than a field, so the value lives in the options object;
    /// UpdateViewModel reads it from there when mapping readings.
    /// </summary>
    public bool NormalizeReadings {
        get => presentationOptions.NormalizeReadings;
        set => this.RaiseAndSetIfChanged(() => presentationOptions.NormalizeReadings, d => presentationOptions.NormalizeReadings = d, value);
    }

    /// <summary>
    /// Only inches hide decimals; for any other unit decimals are shown.
    /// </summary>
    public bool ShowDimensionDecimals => DimensionUnit != DimensionUnits.Inches;

    public DimensionalFactorDataContext DimensionalFactor {
        get => dimensionalFactor;
        set => this.RaiseAndSetIfChanged(ref dimensionalFactor, value);
    }

    public WeightDataContext? Tare {
        get => tare;
        set => this.RaiseAndSetIfChanged(ref tare, value);
    }

    public IWeightSensor? Scale {
        get => scale;
        set => this.RaiseAndSetIfChanged(ref scale, value);
    }

    public IDimensioner? Dimensioner {
        get => dimensioner;
        set => this.RaiseAndSetIfChanged(ref dimensioner, value);
    }

    public IPackageDetectionSensor? PackageDetector {
        get => packageDetector;
        set => this.RaiseAndSetIfChanged(ref packageDetector, value);
    }

    public WeightDataContext? Weight {
        get => weight;
        set => this.RaiseAndSetIfChanged(ref weight, value);
    }

    public DimensionsDataContext? ContainerDimensions {
        get => containerDimensions;
        set => this.RaiseAndSetIfChanged(ref containerDimensions, value);
    }

    public DimensionsDataContext? Dimensions {
        get => dimensions;
        set => this.RaiseAndSetIfChanged(ref dimensions, value);
    }

    public WeightDataContext? DimensionalWeight {
        get => dimensionalWeight;
        set => this.RaiseAndSetIfChanged(ref dimensionalWeight, value);
    }

    public bool? PackageDetected {
        get => packageDetected;
        set => this.RaiseAndSetIfChanged(ref packageDetected, value);
    }

    public bool HaveTare {
        get => haveTare;
        set => this.RaiseAndSetIfChanged(ref haveTare, value);
    }

    public bool HaveWeight {
        get => haveWeight;
        set => this.RaiseAndSetIfChanged(ref haveWeight, value);
    }

    public bool HaveDimensions {
        get => haveDimensions;
        set => this.RaiseAndSetIfChanged(ref haveDimensions, value);
    }

    public bool HavePackageDetected {
        get => havePackageDetected;
        set => this.RaiseAndSetIfChanged(ref havePackageDetected, value);
    }

    public bool Inactive {
        get => inactive;
        set => this.RaiseAndSetIfChanged(ref inactive, value);
    }

    public string? InactivityStatus {
        get => inactivityStatus;

        set => this.RaiseAndSetIfChanged(ref inactivityStatus, value);
    }

    public bool ShowInactivityStatusDebugMessages {
        get => showInactivityStatusDebugMessages;
        set => this.RaiseAndSetIfChanged(ref showInactivityStatusDebugMessages, value);
    }

    /// <summary>
    /// Both integration flags are stored on appIntegrationOptions through getter and setter
    /// delegates rather than in local fields.
    /// </summary>
    public bool UseAppIntegration {
        get => appIntegrationOptions.UseAppIntegration;
        set => this.RaiseAndSetIfChanged(() => appIntegrationOptions.UseAppIntegration, d => appIntegrationOptions.UseAppIntegration = d, value);
    }

    public bool UsePennsylvaniaScale {
        get => appIntegrationOptions.UsePennsylvaniaScale;
        set => this.RaiseAndSetIfChanged(() => appIntegrationOptions.UsePennsylvaniaScale, d => appIntegrationOptions.UsePennsylvaniaScale = d, value);
    }

    public bool UsePartialCalibration {
        get => usePartialCalibration;
        set => this.RaiseAndSetIfChanged(ref usePartialCalibration, value);
    }

    public void HandleShutdown() {
        TryExecuteTopLevelOperation(Shutdown);
    }

    /// <summary>
    /// Restart goes through the power-off path with PowerLevel.RestartApp instead of calling
    /// Shutdown.
    /// </summary>
    public void HandleRestart() {
        TryExecuteTopLevelOperation(
            () => HandleDevicePowerOff(PowerLevel.RestartApp));
    }

    /// <summary>
    /// The version is copied to a local once, so the null check and the update use the same value;
    /// with no pending version the call returns without logging anything.
    /// </summary>
    public void HandleUpdate() {
        var version = ShouldUpdateVersion;

        if (version is null) return;
        HandleUpdateWithVersion(version);
    }

    private void HandleUpdateWithVersion(Version version) {
        Log($"Unzipping update file of version {version.ToSmartVersionString()}...");
        
        // StartUpdaterApp reports success as a bool; the app shuts down only when the updater
        // started, otherwise it stays running and reports an error.
        if (updateService.StartUpdaterApp(version, Log)) {
            Log("Closing app...");
            TryExecuteTopLevelOperation(
                Shutdown);
        } else {
            ReportError("Could not start updater!");
        }
    }

    public void HandleStartDevices() {
        TryExecuteTopLevelOperation(StartDevices);
    }

    public void HandleStopDevices() {
        TryExecuteTopLevelOperation(
            StopDevices);
    }

    private void HandleRefreshData() {
        TryExecuteTopLevelOperation(RefreshData);
    }

    public void HandleReadTara() {
        TryExecuteTopLevelOperation(ReadTara);
    }

    private void HandleDeviceReset(IEnumerable<ResetOptions> resetOptions) {
        TryExecuteTopLevelOperation(() => DeviceResetAsync(resetOptions));
    }

    private void HandleDevicePowerOff(PowerLevel powerLevel) {
        TryExecuteTopLevelOperation(() => DevicePowerOffAsync(powerLevel));
    }

    private void HandleReceiverJoined(ReceiverMeta receiver) {
        TryExecuteTopLevelOperation(
            () => ReceiverJoinedAsync(receiver));
    }

    private void HandleReceiverLeft(ReceiverMeta receiver) {
        TryExecuteTopLevelOperation(
            () => ReceiverLeftAsync(receiver));
    }

    /// <summary>
    /// Runs through TryExecute rather than the top-level wrapper. The version string must parse,
    /// for example "2.1.0" gives a Version, while "latest" logs an error and returns before any
    /// deployment is triggered.
    /// </summary>
    private void HandleTriggerDeployment(string version) {
        TryExecute(async () => {
            if (!Version.TryParse(version, out var parsedVersion) || parsedVersion is null) {
                LogError($"Received deployment request with invalid version '{version}!'");
                return;
            }

            Log($"Received deployment request for version {version}...");

            await TriggerDeploymentAsync(parsedVersion);
        });
    }

    /// <summary>
    /// Readings logged on this path are tagged with the SignalR feature constant so they can be
    /// told apart from readings saved by other callers of SaveLogReadingAsync.
    /// </summary>
    private void HandleLogReading(string order, string package, string product, string rma, string reference) {
        TryExecuteTopLevelOperation(
            () => SaveLogReadingAsync(order, package, product, rma, reference, Constants.LogReadingFeatureSignalR));
    }

    private void HandleAddImageToLoggedReading(string loggedReadingId) {
        TryExecuteTopLevelOperation(() => AddImageToLoggedReadingAsync(loggedReadingId));
    }

    public void HandleShowQrCode() {
        TryExecuteTopLevelOperation(PerformQrCodeWorkflowAsync);
    }

    public void HandleShowLog() {
        TryExecuteTopLevelOperation(PerformLogCodeWorkflowAsync);
    }

    public void HandleShowSubscribers() {
        TryExecuteTopLevelOperation(PerformSubscribersCodeWorkflowAsync);
    }

    /// <summary>
    /// The workflow depends on the detected platform: Raspbian and Mac share one networking
    /// workflow, generic Linux uses the system workflow, Windows throws directly from this method,
    /// and any other value does nothing.
    /// </summary>
    public void HandleShowNetworking() {
        switch (OperatingSystemHelper.OperatingSystem) {
            case KnownOperatingSystem.Raspbian:
                TryExecuteTopLevelOperation(PerformNetworkingCodeWorkflowAsync);
                break;
            case KnownOperatingSystem.Linux:
                TryExecuteTopLevelOperation(PerformSystemNetworkingCodeWorkflowAsync);
                break;
            case KnownOperatingSystem.Mac:
                TryExecuteTopLevelOperation(PerformNetworkingCodeWorkflowAsync);
                break;
            case KnownOperatingSystem.Windows:
                throw new Exception($"Unsupported platform {OperatingSystemHelper.OperatingSystem}");
        }
    }

    public void HandleShowSettings() {
        TryExecuteTopLevelOperation(PerformSettingsCodeWorkflowAsync);
    }

    private void HandleExposedOptionChanged() {
        TryExecute(ChangeExposedOptionForDeviceAsync);
    }

    /// <summary>
    /// Manual and automatic calibration share one workflow and differ only in the flag passed to
    /// it.
    /// </summary>
    public void HandleCalibrate() {
        TryExecuteTopLevelOperation(
            () => PerformCalibrationWorkflowAsync(false));
    }

    private void HandleAutoCalibrate() {
        TryExecuteTopLevelOperation(
            () => PerformCalibrationWorkflowAsync(true));
    }

    /// <summary>
    /// Scale options come from the mock or real source according to UseSimulatedDevices. A null
    /// IsCalibrated counts as neither calibrated nor uncalibrated, because only an explicit false
    /// is compared.
    /// </summary>
    private bool DevicesNeedCalibration() {
        var containerOptions = ResolveContainerOptions();
        var scaleOptions = UseSimulatedDevices ? ResolveMockCommonScaleOptions() : ResolveRealCommonScaleOptions();
        bool? isScaleCalibrated = scaleOptions?.IsCalibrated;
        var isContainerCalibrated = containerOptions.IsCalibrated;

        // With partial calibration allowed and chosen, calibration is needed only when both parts
        // are uncalibrated; otherwise either one suffices. Example: scale false, container true
        // gives false in partial mode and true in normal mode.
        return presentationOptions.AllowPartialCalibration && UsePartialCalibration ? isScaleCalibrated == false && isContainerCalibrated == false : isScaleCalibrated == false || isContainerCalibrated == false;
    }

    /// <summary>
    /// Calibration is supported when the scale options report any calibration state (true or false)
    /// or when the device has a dimensioner.
    /// </summary>
    private bool DevicesSupportCalibration() {
        var scaleOptions = UseSimulatedDevices ? ResolveMockCommonScaleOptions() : ResolveRealCommonScaleOptions();

        return scaleOptions?.IsCalibrated != null || DeviceHasDimensioner;
    }

    /// <summary>
    /// Uses the appVersion field; the overload below lets a caller supply another version string.
    /// </summary>
    private DeviceMeta ConstructDeviceMeta()
    {
        return ConstructDeviceMeta(appVersion);
    }

    /// <summary>
    /// Each component falls back to a shared "Unknown" placeholder when neither the live device nor
    /// its options give metadata. Without a hardware key the device version is the type's default
    /// and the model reads "Unknown model".
    /// </summary>
    private DeviceMeta ConstructDeviceMeta(string appVersion) {
        var deviceVersion = hardwareKey?.DeviceVersion.ToDeviceVersion() ?? default;
        var deviceModel = hardwareKey?.ModelName() ?? "Unknown model";
        var unknownComponent = ConstructComponentMeta("Unknown", "Unknown");
        var self = ConstructComponentMeta(machineIdProvider.Manufacturer, machineIdProvider.Model);
        var scale = ResolveScaleComponentMeta(unknownComponent);
        var dimensioner = ResolveDimensionerComponentMeta(unknownComponent);
        var packageDetector = ResolvePackageDetectorMeta(unknownComponent);
        var containerDimensions = containerOptions.ToRecordOrDefault();
        // Micro models take their name from the resolved scale component's model; other models use
        // the product name from deviceModelProvider.
        string deviceName = IsMicroModel ? scale.Model : deviceModelProvider.ProductName;

        return new(
                deviceName,
                appVersion,
                deviceVersion,
                deviceModel,
                MachineId.Id,
                MachineId.Crc,
                containerDimensions ?? global::Evrelin.Scale.Core.Records.Dimensions.Empty,
                self,
                scale,
                dimensioner,
                packageDetector
            );
    }

    /// <summary>
    /// Metadata from the running device, when it provides some, takes priority over metadata stored
    /// in the options, which in turn wins over the placeholder.
    /// </summary>
    private ComponentMeta ResolvePackageDetectorMeta(ComponentMeta unknownComponent) {
        var optionsMeta = packageDetectorOptions.Meta?.ToComponentMeta();
        var proxyComponentMeta = (PackageDetector as IComponentMetaProvider)?.Meta;
        
        // When the package detector options are empty, null is returned instead of any component
        // metadata.
        return packageDetectorOptions.IsEmpty ? null : proxyComponentMeta ?? optionsMeta ?? unknownComponent;
    }

    private ComponentMeta ResolveDimensionerComponentMeta(ComponentMeta unknownComponent) {
        var optionsMeta = laserDimensionerV1Options.Meta?.ToComponentMeta();
        var proxyComponentMeta = (Dimensioner as IComponentMetaProvider)?.Meta;

        return proxyComponentMeta ?? optionsMeta ?? unknownComponent;
    }

    private ComponentMeta ResolveScaleComponentMeta(ComponentMeta unknownComponent) {
        // Always reads the real scale options, whatever UseSimulatedDevices is, and uses the
        // null-forgiving operator on Meta.
        var optionsMeta = ResolveRealCommonScaleOptions().Meta!.ToComponentMeta();
        var proxyComponentMeta = (Scale as IComponentMetaProvider)?.Meta;

        return proxyComponentMeta ?? optionsMeta ?? unknownComponent;
    }

    private ComponentMeta ConstructComponentMeta(string manufacturer, string model) {
        return new ComponentMeta(manufacturer, model);
    }

    /// <summary>
    /// Only a classic desktop lifetime can be shut down here; under any other lifetime the method
    /// just logs and the app keeps running.
    /// </summary>
    private void Shutdown() {
        var lifetime = Application.Current?.ApplicationLifetime;

        if (lifetime is IClassicDesktopStyleApplicationLifetime desktop) {
            Log("Shutting down...");

            // The flag is set before the devices stop, so code checking IsShuttingDown sees it
            // while the teardown runs.
            IsShuttingDown = true;

            StopDevices();
            
            // The lifetime is shut down on the main thread only after externalDevicesShutdownDelay
            // elapses; the task is discarded, so Shutdown returns at once and nothing observes
            // errors from the continuation.
            _ = Task.Delay(externalDevicesShutdownDelay).ContinueWith(_
                => PerformOnMainThread(() => desktop.Shutdown()));
        } else {
            Log("Cannot initiate shutdown!");
        }
    }

    /// <summary>
    /// A plain start restores the last tare.
    /// </summary>
    private void StartDevices() {
        StartDevices(TareAction.RestoreLast);
    }

    private void StartDevices(TareAction tareAction) {
        // Any running devices are stopped first, so calling start twice rebuilds the devices
        // rather than creating a second set.
        StopDevices();

        // Start is refused only when calibration is both supported and needed; the exception
        // reaches the caller's error wrapper as the message shown to the user.
        if (DevicesSupportCalibration() && DevicesNeedCalibration())
            throw new NotSupportedException("Please calibrate the 4D Scale.");

        InitializeDevices(UseSimulatedDevices);
        
        // The flag is set after initialization but before handlers attach and devices run, so the
        // code that follows sees the devices as initialized.
        AreDevicesInitialized = true;

        // Operation handlers get ShowRealTimeReadings as read at start; changing that property
        // later does not rewire them until devices restart.
        AttachDeviceOperationsEventHandlers(ShowRealTimeReadings);
        AttachDeviceLoggingEventHandlers();
        AttachDeviceResilienceEventHandlers();

        RunDevices(tareAction);

        // Polling starts last, after the devices are running with their handlers attached.
        StartMeasurementsTimer();
    }

    private void StopDevices() {
        // The timer stops first, so no timed measurement update is started against devices that
        // are about to be disposed.
        StopMeasurementsTimer();

        // Each device is reported as stopped with NoMoreEventsId before it is disposed.
        ReportScaleStatus(ScaleStatus.Disconnected, NoMoreEventsId);
        ReportDimensionerStatus(DimensionerStatus.BackgroundReadingStopped, NoMoreEventsId);
        ReportPackageDetectorStatus(PackageDetectorStatus.BackgroundReadingStopped, NoMoreEventsId);

        // The backing fields are cleared directly rather than through the Scale, Dimensioner and
        // PackageDetector properties, so these lines raise no change notification for those
        // properties.
        scale?.Dispose();
        scale = null;
        
        // The dimensioner is stopped before it is disposed; the other devices are only disposed.
        dimensioner?.Stop();
        dimensioner?.Dispose();
        dimensioner = null;

        packageDetector?.Dispose();
        packageDetector = null;

        controller?.Dispose();
        controller = null;
        
        AreDevicesInitialized = false;

        // All readings and their Have flags are reset, so the view shows no stale values after
        // devices stop; ContainerDimensions is left as it is.
        Tare = null;
        Weight = null;
        Dimensions = null;
        DimensionalWeight = null;
        PackageDetected = null;
        
        HaveTare = false;
        HaveWeight = false;
        HaveDimensions = false;
        HavePackageDetected = false;
    }

    private void RefreshData() {
        // Runs UpdateMeasurements through PerformAsync instead of calling it on the current
        // thread.
        PerformAsync(() => UpdateMeasurements());
    }

    /// <summary>
    /// Each reading is null when not available. Weights are converted to WeightUnit and dimensions
    /// to DimensionUnit before mapping. For example, with DimensionUnit set to inches,
    /// ShowDimensionDecimals is false, so dimensions are mapped with the normalizing flag on even
    /// when NormalizeReadings is off.
    /// </summary>
    private void UpdateViewModel(
        Weight? tare,
        Weight? weight,
        Dimensions? containerDimensions,
        Dimensions? dimensions,
        DimensionalWeight? dimensionalWeight,
        bool? packageDetected) {
        Tare = tare is null ? null : dataContextMapper.MapWeight(tare.In(WeightUnit), presentationOptions.NormalizeReadings);
        Weight = weight is null ? null : dataContextMapper.MapWeight(weight.In(WeightUnit), presentationOptions.NormalizeReadings);
        ContainerDimensions = containerDimensions is null ? null : dataContextMapper.MapDimensions(containerDimensions.In(DimensionUnit), presentationOptions.NormalizeReadings || !ShowDimensionDecimals);
        Dimensions = dimensions is null ? null : dataContextMapper.MapDimensions(dimensions.In(DimensionUnit), presentationOptions.NormalizeReadings || !ShowDimensionDecimals);
        // Only the weight part of the dimensional weight is converted and shown.
        DimensionalWeight = dimensionalWeight is null ? null : dataContextMapper.MapWeight(dimensionalWeight.Weight.In(WeightUnit), presentationOptions.NormalizeReadings);
        PackageDetected = packageDetected;

        // Each Have flag follows its raw reading's null state. Container dimensions have no flag,
        // and HaveDimensions depends only on the measured dimensions.
        HaveTare = tare is not null;
        HaveWeight = weight is not null;
        HaveDimensions = dimensions is not null;
        HavePackageDetected = packageDetected is not null;
    }
}
