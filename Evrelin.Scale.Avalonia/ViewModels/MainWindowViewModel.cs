/*
 * Main window view model for a weighing and dimensioning device. The constructor stores the
 * injected services and option snapshots, works out the starting display state (product name,
 * version, machine id, hardware key, units, dimensional factor, container size), creates the
 * timers and starts the network-state loop. It also registers the work that runs on each
 * activation: logging the device identity, building and connecting the hub client, starting update
 * work and NFC, and either calibrating or starting devices. When the view deactivates, the timers
 * and the cube image are disposed. Public properties raise change notifications so bindings can
 * follow them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Device.Gpio;
using System.IO;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.ReactiveUI;
using Avalonia.Svg.Skia;
using Humanizer;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ReactiveUI;
using Melterex.Rest.ResponseModels;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.ApiClient.Contracts;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.Mapping;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Avalonia.Records;
using Evrelin.Scale.Common.Contracts;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Exceptions;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Extensions;
using Evrelin.Scale.External.Core.Models;
using Evrelin.Scale.External.LibUsb.Contracts;
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.Mock;
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Common.Models;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Contracts;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Rest.ResponseModels;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Contracts;
using Evrelin.Scale.Services.Models;
using Evrelin.Scale.Services.Providers;

namespace Evrelin.Scale.Avalonia.ViewModels;

public partial class MainWindowViewModel : ViewModelBase, IActivatableViewModel, IPreferencesView, IAccountView, INetworkView,
    ICalibrationView, IOrderPackagesView, IProductsView, INotActivatedView
{
    /// <summary>
    /// Sentinel event id: 0 is treated as not being a real device event. IsDeviceEventId compares
    /// against this value.
    /// </summary>
    private const uint InitializingEventId = 0;
    /// <summary>
    /// Sentinel at the top of the uint range, also excluded by IsDeviceEventId.
    /// </summary>
    private const uint NoMoreEventsId = uint.MaxValue;
    /// <summary>
    /// Created with initial and max count 1, so only one holder can be inside the guarded
    /// calibration section at a time.
    /// </summary>
    private readonly SemaphoreSlim calibrationSemaphore;
    /// <summary>
    /// Same single-slot limit as the calibration semaphore, applied to update work.
    /// </summary>
    private readonly SemaphoreSlim updateSemaphore;
    private readonly IMachineIdProvider machineIdProvider;
    private readonly IDeviceModelProvider deviceModelProvider;
    private readonly IHardwareKeyDevice hardwareKeyDevice;
    private readonly IHidSharpHidEnumeratorService hidSharpHidEnumeratorService;
    private readonly IUsbEnumeratorService usbEnumeratorService;
    private readonly IHidStreamProvider hidStreamProvider;
    private readonly IHidScaleStreamInspector hidScaleStreamInspector;
    private readonly IPennsylvaniaScaleSerialPortProvider pennsylvaniaScaleSerialPortProvider;
    private readonly IDataContextMapper dataContextMapper;
    private readonly IDeviceResetService deviceResetService;
    private readonly IDevicePowerOffService devicePowerOffService;
    /// <summary>
    /// The update service is typed to CdnApiRelease, the release record used when checking for
    /// updates.
    /// </summary>
    private readonly IDeviceUpdateService<CdnApiRelease> updateService;
    private readonly INetworkConfigService networkConfigService;
    private readonly IScale4DApiClient scale4DApiClient;
    private readonly IDimensionalFactorValueProvider dimensionalFactorValueProvider;
    private readonly PresentationOptions presentationOptions;
    private readonly AppIntegrationOptions appIntegrationOptions;
    private readonly TimerOptions timerOptions;
    /// <summary>
    /// Each IWritableOptions wrapper is kept beside its plain Value snapshot. The snapshot gives
    /// the values read at construction, and the wrapper is what writes settings back.
    /// </summary>
    private readonly IWritableOptions<PresentationOptions> writablePresentationOptions;
    private readonly IWritableOptions<KernScaleV1Options> writableScaleOptions;
    private readonly IWritableOptions<ContainerOptions> writableContainerOptions;
    private readonly IWritableOptions<AppIntegrationOptions> writableAppIntegrationOptions;
    private readonly ContainerOptions containerOptions;
    private readonly ThrottlingOptions throttlingOptions;
    private readonly ApiOptions apiOptions;
    private readonly KernScaleV1Options kernScaleV1Options;
    private readonly AdsScaleV2Options adsScaleV2Options;
    private readonly UsbScaleV2Options usbScaleV2Options;
    private readonly UartScaleV2Options uartScaleV2Options;
    private readonly LaserDimensionerV1Options laserDimensionerV1Options;
    private readonly DewaltDimensionerV1Options dewaltDimensionerV1Options;
    private readonly InfraredPackageDetectorV1Options packageDetectorOptions;
    private readonly NfcV1Options nfcOptions;
    private readonly SupportedHidScalesOptions supportedHidScalesOptions;
    /// <summary>
    /// Ticks at CheckCurrentNetworkInterval. RefreshNetworkStateLoopAsync is started on it right
    /// after it is created in the constructor.
    /// </summary>
    private readonly PeriodicTimer networkStateTimer;
    /// <summary>
    /// Elapsed-event timer whose interval is CheckNetworkConnectionInterval converted to
    /// milliseconds. It is set up by ConfigureNetworkConnectionTimer.
    /// </summary>
    private readonly System.Timers.Timer networkConnectionTimer;
    /// <summary>
    /// Interval is CheckForUpdatesInterval in milliseconds. It is set up by ConfigureUpdateTimer.
    /// </summary>
    private readonly System.Timers.Timer updateTimer;
    private readonly System.Timers.Timer appIntegrationConnectionStatusTimer;
    /// <summary>
    /// Ticks at MeasurementsRefreshInterval. It is one of the timers disposed on deactivation.
    /// </summary>
    private readonly PeriodicTimer measurementsTimer;
    /// <summary>
    /// Raw hardware-key value. It is null when the device read fails, and the activation switch
    /// uses it to tell "not detected" from "possibly corrupt".
    /// </summary>
    private readonly long? rawHardwareKey;
    /// <summary>
    /// Parsed key. If the device yields none, the value from SoftwareKeyProvider.ResolveKey is used
    /// instead, so it can be set even when rawHardwareKey is null.
    /// </summary>
    private readonly HardwareKey? hardwareKey;
    private readonly DebounceDispatcher appSettingsThrottler;
    /// <summary>
    /// Assigned only when SleepOnInactivity is enabled, so otherwise it stays null even though the
    /// type is not nullable.
    /// </summary>
    private readonly InactivityStatusProvider inactivityStatusProvider;
    private GpioController? controller;
    private IWeightSensor? scale;
    private IDimensioner? dimensioner;
    private IPackageDetectionSensor? packageDetector;
    private ISenderHubClient? senderHubClient;
    private CancellationTokenSource? calibrationCancellationTokenSource;
    /// <summary>
    /// Handlers attached here run first on every activation. The constructor attaches
    /// LogReadingInputsOnActivated.
    /// </summary>
    private EventHandler? onActivated;
    private Weight? rawWeight;
    private Dimensions? rawDimensions;
    private string? appIntegrationApiKey;
    private ReactiveWindow<NotActivatedWindowViewModel>? notActivatedWindow;
    private Measurements measurementsState;
    private CancellationTokenSource? measurementsTimerCancellationTokenSource;
    private string productName;
    private string appVersion;
    private MachineIdDataContext machineId;
    private string deviceWebUrl;
    private bool isShuttingDown;
    private bool isTopLevelOperationExecuting;
    private string? error;
    private bool areDevicesInitialized;
    private bool isDeviceExposed;
    private bool isSignalRActive;
    private bool shouldUpdate;
    private Version? shouldUpdateVersion;
    private CensoredSimpleAccount? account;
    private ConnectionState connectionState;
    private ConnectionState networkConnectionState;
    private ObservableCollection<WifiNetwork> availableNetworks;
    private WiredOrWirelessNetwork? currentlyConnectedNetwork;
    private bool hasWifiAdapter;
    private bool networkConnecting;
    private ObservableCollection<OrderPackage> allPackages;
    private ObservableCollection<ProductByBarcodeMatch> allProducts;
    private Size cubeSceneSize;
    private bool useSimulatedDevices;
    private ScaleStatus scaleStatus;
    private DimensionerStatus dimensionerStatus;
    private PackageDetectorStatus packageDetectorStatus;
    /// <summary>
    /// Device event counters, read against InitializingEventId and NoMoreEventsId.
    /// </summary>
    private uint scaleEventId;
    private uint dimensionerEventId;
    private uint packageDetectorEventId;
    private WeightUnits weightUnit;
    private DimensionUnits dimensionUnit;
    private DimensionalFactorDataContext dimensionalFactor;
    private bool weightMeasuredInPounds;
    private WeightDataContext tare;
    private WeightDataContext weight;
    private DimensionsDataContext? containerDimensions;
    private DimensionsDataContext dimensions;
    private WeightDataContext dimensionalWeight;
    private bool? packageDetected;
    private bool haveTare;
    private bool haveWeight;
    private bool haveDimensions;
    private bool havePackageDetected;
    private bool inactive;
    private string inactivityStatus;
    private bool showInactivityStatusDebugMessages;
    private bool usePartialCalibration;
    
    /// <summary>
    /// Pixel widths for the input box. inputBoxMaxWidth starts at the long value.
    /// </summary>
    private const int InputBoxLongWidth = 380;
    private const int InputBoxShortWidth = 180;
    private CancellationTokenSource inputCompletedCancellationTokenSource;

    private string order;
    private string product;
    private string rma;
    private string reference;
    private bool filtersDropdownVisibility;
    private bool measurementFiltersDropdownVisibility;
    private bool? appIntegrationConnectionStatus;
    private bool secondaryLogReadingsButtonEnabled;
    private int inputBoxColumn;

    /// <summary>
    /// True for any id other than the two sentinels. A null id also returns true, because null
    /// matches neither constant pattern. For example, 0 gives false, 5 gives true and uint.MaxValue
    /// gives false.
    /// </summary>
    private bool IsDeviceEventId(uint? eventId) => eventId is not InitializingEventId and not NoMoreEventsId;

    #region Constructors

    /// <summary>
    /// The steps run in this order: store dependencies, compute the initial state, register the
    /// activation callback, check the network, create the collections and timers, start the loops
    /// and timers, and then set up inactivity tracking if enabled.
    /// </summary>
    public MainWindowViewModel(
        IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice,
        IHidSharpHidEnumeratorService hidSharpHidEnumeratorService,
        IUsbEnumeratorService usbEnumeratorService,
        IHidStreamProvider hidStreamProvider,
        IHidScaleStreamInspector hidScaleStreamInspector,
        IPennsylvaniaScaleSerialPortProvider pennsylvaniaScaleSerialPortProvider,
        IDataContextMapper dataContextMapper,
        IDeviceResetService deviceResetService,
        IDevicePowerOffService devicePowerOffService,
        IDeviceUpdateService<CdnApiRelease> updateService,
        INetworkConfigService networkConfigService,
        IScale4DApiClient scale4DApiClient,
        IDimensionalFactorValueProvider dimensionalFactorValueProvider,
        IWritableOptions<PresentationOptions> presentationOptions,
        IWritableOptions<AppIntegrationOptions> appIntegrationOptions,
        IWritableOptions<TimerOptions> timerOptions,
        IWritableOptions<KernScaleV1Options> writableScaleOptions,
        IWritableOptions<ContainerOptions> writableContainerOptions,
        IOptions<ContainerOptions> containerOptions,
        IOptions<ThrottlingOptions> throttlingOptions,
        IOptions<ApiOptions> apiOptions,
        IOptions<KernScaleV1Options> kernScaleV1Options,
        IOptions<AdsScaleV2Options> adsScaleV2Options,
        IOptions<UsbScaleV2Options> usbScaleV2Options,
        IOptions<UartScaleV2Options> uartScaleV2Options,
        IOptions<LaserDimensionerV1Options> laserDimensionerV1Options,
        IOptions<DewaltDimensionerV1Options> dewaltDimensionerV1Options,
        IOptions<InfraredPackageDetectorV1Options> packageDetectorOptions,
        IOptions<NfcV1Options> nfcOptions,
        IOptions<SupportedHidScalesOptions> supportedHidScalesOptions)
    {
        // The activator must exist before WhenActivated below, because ReactiveUI attaches the
        // activation block to it.
        this.Activator = new ViewModelActivator();
        this.calibrationSemaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        this.updateSemaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        this.machineIdProvider = machineIdProvider;
        this.deviceModelProvider = deviceModelProvider;
        this.hardwareKeyDevice = hardwareKeyDevice;
        this.hidSharpHidEnumeratorService = hidSharpHidEnumeratorService;
        this.usbEnumeratorService = usbEnumeratorService;
        this.hidStreamProvider = hidStreamProvider;
        this.hidScaleStreamInspector = hidScaleStreamInspector;
        this.pennsylvaniaScaleSerialPortProvider = pennsylvaniaScaleSerialPortProvider;
        this.dataContextMapper = dataContextMapper;
        this.deviceResetService = deviceResetService;
        this.devicePowerOffService = devicePowerOffService;
        this.updateService = updateService;
        this.networkConfigService = networkConfigService;
        this.scale4DApiClient = scale4DApiClient;
        this.dimensionalFactorValueProvider = dimensionalFactorValueProvider;
        this.presentationOptions = presentationOptions.Value;
        this.writablePresentationOptions = presentationOptions;
        this.appIntegrationOptions = appIntegrationOptions.Value;
        this.writableAppIntegrationOptions = appIntegrationOptions;
        this.timerOptions = timerOptions.Value;
        this.writableScaleOptions = writableScaleOptions;
        this.writableContainerOptions = writableContainerOptions;
        this.containerOptions = containerOptions.Value;
        this.throttlingOptions = throttlingOptions.Value;
        this.apiOptions = apiOptions.Value;
        this.kernScaleV1Options = kernScaleV1Options.Value;
        this.adsScaleV2Options = adsScaleV2Options.Value;
        this.usbScaleV2Options = usbScaleV2Options.Value;
        this.uartScaleV2Options = uartScaleV2Options.Value;
        this.laserDimensionerV1Options = laserDimensionerV1Options.Value;
        this.dewaltDimensionerV1Options = dewaltDimensionerV1Options.Value;
        this.packageDetectorOptions = packageDetectorOptions.Value;
        this.nfcOptions = nfcOptions.Value;
        this.supportedHidScalesOptions = supportedHidScalesOptions.Value;
        this.appSettingsThrottler = new DebounceDispatcher();

        this.productName = this.deviceModelProvider.ProductName;
        // If the assembly has no version, 0.0 is used, so ToSmartVersionString always receives a
        // value.
        var version = typeof(MainWindowViewModel).Assembly.GetName().Version ?? new(0, 0);
        this.appVersion = version.ToSmartVersionString();
        this.machineId = this.dataContextMapper.MapMachineId(this.machineIdProvider.MachineId, this.machineIdProvider.MachineCrc);
        // The short web-monitor link is built from the machine CRC, not from the machine id.
        this.deviceWebUrl = Constants.ShortLinkWebMonitorUrl(this.machineId.Crc);

        this.rawHardwareKey = this.hardwareKeyDevice.TryReadRaw();
        this.hardwareKey = this.hardwareKeyDevice.TryReadHardwareKey() ?? SoftwareKeyProvider.ResolveKey();

        this.useSimulatedDevices = this.appIntegrationOptions.UseSimulatedDevices;

        this.weightUnit = this.presentationOptions.WeightUnit;
        this.dimensionUnit = this.presentationOptions.DimensionUnit;
        // TryFind looks up the configured dimensional factor, and ToDataContext turns the result,
        // which may not have been found, into the bound context.
        this.dimensionalFactor = this
            .dimensionalFactorValueProvider
            .TryFind(this.presentationOptions.DimensionalFactor)
            .ToDataContext();

        // Set only for the Pounds unit. Every other weight unit leaves it false.
        this.weightMeasuredInPounds = this.presentationOptions.WeightUnit == WeightUnits.Pounds;

        var containerRecord = this.containerOptions.ToRecordOrDefault();
        // If the container options do not form a record, the container dimensions stay null.
        // Otherwise the record is converted to the current dimension unit and mapped, using the
        // NormalizeReadings setting.
        this.containerDimensions = containerRecord is null
            ? null
            : this.dataContextMapper.MapDimensions(containerRecord.In(this.DimensionUnit), normalizeReadings: this.presentationOptions.NormalizeReadings);
        
        // Attached before WhenActivated so that it already runs on the first activation.
        this.onActivated += this.LogReadingInputsOnActivated;

        // This block runs on every activation, not only once. Each time it logs identity, builds a
        // new hub client and starts background work.
        this.WhenActivated(
            disposables =>
            {
                // onActivated is raised before any logging, so its handlers run ahead of the
                // identity messages.
                this.onActivated?.Invoke(this, EventArgs.Empty);

                this.Log($"Detected unit identifier {this.machineId.Id}");
                this.Log($"Detected 4D Scale with Serial # {this.machineId.Crc}");
                this.Log($"Detected model {this.hardwareKey?.ModelName() ?? "Unknown model"}");

                // Null raw key logs "not detected" even if a software key was resolved. A raw key
                // with no parsed key logs it as possibly corrupt in 8-digit hex. Otherwise the
                // parsed key is logged both in hex and in full.
                switch (this.rawHardwareKey)
                {
                    case null:
                        this.LogError("Hardware key *not* detected");
                        break;
                    case not null when this.hardwareKey is null:
                        this.LogError($"Detected possibly corrupt hardware key {this.rawHardwareKey.Value:X8}!");
                        break;
                    default:
                        this.Log($"Detected hardware key {this.hardwareKey.ToHex()}");
                        this.Log($"{this.hardwareKey}");
                        break;
                }

                // Screen details are logged only when a primary screen can be found.
                if (AvaloniaHelper.TryGetPrimaryScreen() is { } screen)
                {
                    this.Log($"Detected screen size in points {screen.SizeInPoints()}");
                    this.Log($"Detected screen size in pixels {screen.SizeInPixels()} (scaling factor {screen.Scaling:P0})");
                }

                // The hub client is rebuilt from HubUrl on each activation and replaces the
                // previous reference.
                this.senderHubClient = this.ConstructSenderHubClient(this.apiOptions.HubUrl);

                // Runs on the thread pool without awaiting, so activation does not wait for the
                // hub connection. ConstructDeviceMeta is passed as a delegate, not called here.
                Task.Run(()=>InitializeSenderHubClientAsync(this.senderHubClient, this.ConstructDeviceMeta));
                
                // Update work likewise runs in the background, unawaited.
                Task.Run(async () => { await this.DoUpdateWorkAsync(); });

                this.TryInitializeRealNfcDevice();

                // With auto-start on, calibration takes priority: it runs only if the devices both
                // support and need it. In every other case the devices are started directly.
                if (this.presentationOptions.AutoStartDevices)
                {
                    if (this.DevicesSupportCalibration() && this.DevicesNeedCalibration())
                    {
                        HandleCalibrate();
                    }
                    else
                    {
                        HandleStartDevices();
                    }
                }

                // Registered with the activation disposables, so the timers and the cube SVG
                // source are disposed when the view deactivates. The null-conditional calls allow
                // for members that may be null.
                Disposable
                    .Create(() =>
                    {
                        this.networkStateTimer?.Dispose();
                        this.networkConnectionTimer?.Dispose();
                        this.updateTimer?.Dispose();
                        this.appIntegrationConnectionStatusTimer?.Dispose();
                        this.svgCube.Source?.Dispose();
                        this.measurementsTimer?.Dispose();
                    })
                    .DisposeWith(disposables);
            });

        // Runs during construction, before the network collection and timers below are created.
        this.CheckNetworkConnection();

        this.availableNetworks = new ObservableCollection<WifiNetwork>();
        this.networkStateTimer = new PeriodicTimer(this.timerOptions.CheckCurrentNetworkInterval);
        this.networkConnectionTimer = new System.Timers.Timer(this.timerOptions.CheckNetworkConnectionInterval.TotalMilliseconds);
        this.updateTimer = new System.Timers.Timer(this.timerOptions.CheckForUpdatesInterval.TotalMilliseconds);
        this.appIntegrationConnectionStatusTimer = new System.Timers.Timer(this.timerOptions.AppIntegrationConnectionStatusInterval.TotalMilliseconds);
        this.measurementsTimer = new PeriodicTimer(this.timerOptions.MeasurementsRefreshInterval);
        this.allPackages = new ObservableCollection<OrderPackage>();
        this.allProducts = new ObservableCollection<ProductByBarcodeMatch>();
        
        // The network-state loop starts at construction, not on activation, and is not awaited.
        Task.Run(this.RefreshNetworkStateLoopAsync);
        this.ConfigureNetworkConnectionTimer();
        this.ConfigureUpdateTimer();
        this.ConfigureAppIntegrationConnectionStatusTimer();
        
        if (this.presentationOptions.SleepOnInactivity)
        {
            // The cast applies to TotalSeconds before the multiplication, so fractional seconds
            // are dropped first. For example, 90.7 s becomes 90 and then 900 ticks.
            var ticks = (int)this.timerOptions.InactivityInterval.TotalSeconds * 10;
            this.inactivityStatusProvider = new InactivityStatusProvider(ticks);

            // Humanize renders the inactivity interval as readable text for the log entry.
            this.Log($"Sleep on inactivity is enabled. The 4D Scale will go into sleep mode after {this.timerOptions.InactivityInterval.Humanize()} of sensor inactivity");
        }
    }
    #endregion
    /// <summary>
    /// Seeded from the device model provider. The setter raises a change notification only when the
    /// value differs.
    /// </summary>
    public string ProductName
    {
        get => this.productName;
        set => this.RaiseAndSetIfChanged(ref this.productName, value);
    }
    /// <summary>
    /// Set once in the constructor. ReactiveUI uses it to drive the WhenActivated block.
    /// </summary>
    public ViewModelActivator Activator { get; }
    /// <summary>
    /// A fixed two-second delay used when shutting down external devices.
    /// </summary>
    private readonly TimeSpan externalDevicesShutdownDelay = TimeSpan.FromSeconds(2);
    private ObservableCollection<LogEntryDataContext> logItems = new();
    private ObservableCollection<ReceiverMetaDataContext> subscribedReceivers = new();

    public string AppVersion
    {
        get => this.appVersion;
        set => this.RaiseAndSetIfChanged(ref this.appVersion, value);
    }

    public MachineIdDataContext MachineId
    {
        get => this.machineId;
        set => this.RaiseAndSetIfChanged(ref this.machineId, value);
    }
    
    /// <summary>
    /// These capability flags are computed from the hardware key on every read.
    /// </summary>
    public HardwareKey? HardwareKey => this.hardwareKey;
    /// <summary>
    /// Both model checks are false when there is no key.
    /// </summary>
    public bool IsDesktopModel => this.HardwareKey?.DeviceVersion.IsDesktop() ?? false;
    public bool IsMicroModel => this.HardwareKey?.DeviceVersion.IsMicro() ?? false;
    /// <summary>
    /// Always true: every device is treated as having a weight sensor.
    /// </summary>
    public bool DeviceHasWeightSensor => true;
    /// <summary>
    /// With no hardware key, the null-conditional yields null, which is "not Unknown". So this is
    /// true when no key is present.
    /// </summary>
    public bool DeviceHasDimensioner => this.HardwareKey?.DimensionerKind is not DimensionerKind.Unknown;

    /// <summary>
    /// Based only on whether the package detector options are empty, not on the hardware key.
    /// </summary>
    public bool DeviceHasPackageDetector => !this.packageDetectorOptions.IsEmpty;

    /// <summary>
    /// Calls DevicesSupportCalibration on every read. It is the same check the activation path uses
    /// before calibrating.
    /// </summary>
    public bool DeviceSupportsAnySensorCalibration => this.DevicesSupportCalibration();

    public string DeviceWebUrl
    {
        get => this.deviceWebUrl;
        set => this.RaiseAndSetIfChanged(ref this.deviceWebUrl, value);
    }

    public bool IsShuttingDown
    {
        get => this.isShuttingDown;
        set => this.RaiseAndSetIfChanged(ref this.isShuttingDown, value);
    }

    public bool IsTopLevelOperationExecuting
    {
        get => this.isTopLevelOperationExecuting;
        set => this.RaiseAndSetIfChanged(ref this.isTopLevelOperationExecuting, value);
    }

    public string? Error
    {
        get => this.error;
        set => this.RaiseAndSetIfChanged(ref this.error, value);
    }

    public ObservableCollection<LogEntryDataContext> LogItems
    {
        get => this.logItems;
        set => this.RaiseAndSetIfChanged(ref this.logItems, value);
    }

    public ObservableCollection<ReceiverMetaDataContext> SubscribedReceivers
    {
        get => this.subscribedReceivers;
        set => this.RaiseAndSetIfChanged(ref this.subscribedReceivers, value);
    }

    /// <summary>
    /// Bindable status flags. Each setter raises a notification only when the value actually
    /// changes.
    /// </summary>
    public bool AreDevicesInitialized
    {
        get => this.areDevicesInitialized;
        set => this.RaiseAndSetIfChanged(ref this.areDevicesInitialized, value);
    }

    public bool IsDeviceExposed
    {
        get => this.isDeviceExposed;
        set => this.RaiseAndSetIfChanged(ref this.isDeviceExposed, value);
    }

    public bool IsSignalRActive
    {
        get => this.isSignalRActive;
        set => this.RaiseAndSetIfChanged(ref this.isSignalRActive, value);
    }

    public Size CubeSceneSize
    {
        get => this.cubeSceneSize;
        set => this.RaiseAndSetIfChanged(ref this.cubeSceneSize, value);
    }
    /// <summary>
    /// The SVG image shown as the cube. Its Source is disposed on deactivation.
    /// </summary>
    private SvgImage svgCube = new();
    public SvgImage Cube
    {
        get => this.svgCube;
        set => this.RaiseAndSetIfChanged(ref this.svgCube, value);
    }

    public ConnectionState ConnectionState
    {
        get => this.connectionState;
        set => this.RaiseAndSetIfChanged(ref this.connectionState, value);
    }

    public ConnectionState NetworkConnectionState
    {
        get => this.networkConnectionState;
        set => this.RaiseAndSetIfChanged(ref this.networkConnectionState, value);
    }

    /// <summary>
    /// Read-only getter with no notification. The collection instance stays the same and only its
    /// contents change.
    /// </summary>
    public ObservableCollection<WifiNetwork> AvailableNetworks => this.availableNetworks;

    public WiredOrWirelessNetwork? CurrentlyConnectedNetwork
    {
        get => this.currentlyConnectedNetwork;
        set => this.RaiseAndSetIfChanged(ref this.currentlyConnectedNetwork, value);
    }

    public bool HasWifiAdapter
    {
        get => this.hasWifiAdapter;
        set => this.RaiseAndSetIfChanged(ref this.hasWifiAdapter, value);
    }

    public bool NetworkConnecting
    {
        get => this.networkConnecting;
        set => this.RaiseAndSetIfChanged(ref this.networkConnecting, value);
    }

    public string SourceOrder
    {
        get => this.sourceOrder;
        // The setter stores the value with the prefix already added. Setting "123" stores "Scanned
        // Order # 123", and writing the getter's result back would add the prefix a second time.
        set => this.RaiseAndSetIfChanged(ref this.sourceOrder, $"Scanned Order # {value}");
    }
    private string sourceOrder = string.Empty;
    private string sourceBarcode = string.Empty;
    /// <summary>
    /// Real-time readings are shown by default.
    /// </summary>
    private bool showRealTimeReadings = true;
    /// <summary>
    /// Input-box border highlights last one second.
    /// </summary>
    private readonly TimeSpan borderHighlightPeriod = TimeSpan.FromSeconds(1);
    private string filterInput = string.Empty;
    /// <summary>
    /// The border starts transparent.
    /// </summary>
    private IBrush inputBoxBorderColor = Brushes.Transparent;
    private int inputBoxMaxWidth = InputBoxLongWidth;
  }
