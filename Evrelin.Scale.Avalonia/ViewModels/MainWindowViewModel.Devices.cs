/*
 * Sets up the main window view model's devices: it builds the weight sensor, dimensioner and
 * package detector, wires their events to status reports, data refreshes, SignalR updates and
 * logs, and then starts them. Each TryInitialize method reports an Initializing status, picks an
 * implementation from the mock flag or the hardware key's detected kind, and reports Initialized
 * only if construction did not throw. A device that exposes component metadata triggers a
 * background re-registration whenever that metadata changes. RunDevices applies the chosen tare
 * action before starting background reading on each device that is present and allowed to run.
 */
using Avalonia.Threading;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External;
using Evrelin.Scale.External.CrossPlatform.Devices;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Devices;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Devices;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.RaspberryPi.Devices;
using Evrelin.Scale.RaspberryPi.Extensions;
using System;
using System.Threading.Tasks;

namespace Evrelin.Scale.Avalonia.ViewModels
{
    public partial class MainWindowViewModel
    {
        /// <summary>
        /// Builds the scale implementation. Any exception from a constructor or from the GPIO check
        /// propagates out, so the status stays at Initializing and Initialized is never reported.
        /// </summary>
        private IWeightSensor TryInitializeWeightSensor(bool mock)
        {
            if (mock)
                Log("Initializing simulated weight sensor...");
            else
                Log("Initializing weight sensor...");

            ReportScaleStatus(ScaleStatus.Initializing, InitializingEventId);
            // The Pennsylvania scale setting overrides the hardware key and forces UART. With no
            // hardware key and the setting off, the kind is null and the switch below falls
            // through to the Kern sensor.
            var detectedWeightSensorKind = UsePennsylvaniaScale ? WeightSensorKind.Uart : hardwareKey?.WeightSensorKind;
            // Mock mode ignores the detected kind entirely, so it needs neither a hardware key nor
            // a GPIO controller. A kind the switch does not list throws instead of falling back to
            // a default.
            var weightSensor = mock ? new MockWeightSensor() : detectedWeightSensorKind switch
            {
                null or WeightSensorKind.Kern => TryInitializeKernEoe100k2bWeightSensor(),
                WeightSensorKind.Ads => TryInitializeAds1230WeightSensor(),
                WeightSensorKind.Usb => InitializeExternalWeightSensor(),
                WeightSensorKind.Uart => InitializeExternalUartWeightSensor(),
                _ => throw detectedWeightSensorKind.DetectedUnknownKindException()
            };
            // Only sensors that implement IComponentMetaProvider get the re-registration hook.
            // Other sensors never cause a re-registration from here.
            if (weightSensor is IComponentMetaProvider metaProvider)
            {
                // Each subscription captures its own lastMeta, starting at null. Repeated
                // MetaChanged events carrying an equal meta are ignored, and only a change from
                // the last seen value re-registers the device.
                ComponentMeta? lastMeta = null;
                metaProvider.MetaChanged += (_, meta) =>
                {
                    if (!meta.Equals(lastMeta))
                    {
                        lastMeta = meta;
                        // The returned task is not awaited, so the handler returns at once and
                        // does not block whoever raised MetaChanged.
                        Task.Run(ReregisterDeviceAsync);
                    }
                };
            }
            ReportScaleStatus(ScaleStatus.Initialized);
            return weightSensor;
        }

        /// <summary>
        /// Needs the GPIO controller; when it is null this throws NotSupportedException, which
        /// escapes through TryInitializeWeightSensor.
        /// </summary>
        private IWeightSensor TryInitializeKernEoe100k2bWeightSensor()
        {
            if (controller is null)
                throw new NotSupportedException("GPIO is not supported on this system.");

            Log("Initializing Kern EOE 100K-2 weight sensor...");
            // Pins, gain and calibration all come from kernScaleV1Options. The last three
            // arguments are positional, so their order must match the constructor's parameter
            // order.
            return new KernEoe100k2bWeightSensor(
                controller: controller,
                clockPinNumber: kernScaleV1Options.ClockPin,
                dataPinNumber: kernScaleV1Options.DataPin,
                gain: kernScaleV1Options.Gain,
                rawToGramsCoefficient: kernScaleV1Options.RawToGramsCoefficient,
                rawBaseWeight: kernScaleV1Options.RawBaseWeight,
                kernScaleV1Options.OutlierReadingsMiddlePercentage,
                kernScaleV1Options.MovingAverageStepsBack,
                kernScaleV1Options.RemoveGramPrecision);
        }

        /// <summary>
        /// Same GPIO requirement and construction pattern as the Kern sensor, but every value is
        /// read from adsScaleV2Options.
        /// </summary>
        private IWeightSensor TryInitializeAds1230WeightSensor()
        {
            if (controller is null)
                throw new NotSupportedException("GPIO is not supported on this system.");

            Log("Initializing ADS1230 weight sensor...");
            return new Ads1230WeightSensor(
                controller: controller,
                clockPinNumber: adsScaleV2Options.ClockPin,
                dataPinNumber: adsScaleV2Options.DataPin,
                gain: adsScaleV2Options.Gain,
                rawToGramsCoefficient: adsScaleV2Options.RawToGramsCoefficient,
                rawBaseWeight: adsScaleV2Options.RawBaseWeight,
                adsScaleV2Options.OutlierReadingsMiddlePercentage,
                adsScaleV2Options.MovingAverageStepsBack,
                adsScaleV2Options.RemoveGramPrecision);
        }

        /// <summary>
        /// The USB HID scale needs no GPIO. Options give the throttling time in milliseconds, so a
        /// UsbEvents value of 250 becomes a 0.25 second TimeSpan. The device version is null when
        /// there is no hardware key.
        /// </summary>
        private IWeightSensor InitializeExternalWeightSensor()
        {
            Log("Initializing External USB weight sensor...");
            return new ExternalWeightSensor(
                hidEnumeratorService: hidSharpHidEnumeratorService,
                hidStreamProvider: hidStreamProvider,
                hidScaleStreamInspector: hidScaleStreamInspector,
                supportedHidScales: supportedHidScalesOptions.ExtractSupportedHidScales(),
                usbEventsThrottlingTime: TimeSpan.FromMilliseconds(throttlingOptions.UsbEvents),
                rawBaseWeight: usbScaleV2Options.RawBaseWeightIfApplicable,
                deviceVersion: hardwareKey?.DeviceVersion);
        }

        /// <summary>
        /// The UART scale also uses the USB throttling setting, and it receives the whole UART
        /// options object rather than individual values.
        /// </summary>
        private IWeightSensor InitializeExternalUartWeightSensor()
        {
            Log("Initializing External UART weight sensor...");
            return new ExternalUartWeightSensor(
                usbEnumeratorService: usbEnumeratorService,
                pennsylvaniaScaleSerialPortProvider: pennsylvaniaScaleSerialPortProvider,
                usbEventsThrottlingTime: TimeSpan.FromMilliseconds(throttlingOptions.UsbEvents),
                uartScaleV2Options: uartScaleV2Options);
        }

        /// <summary>
        /// Follows the same pattern as TryInitializeWeightSensor. A missing hardware key gives a
        /// null kind, which selects the VL53L1X laser dimensioner.
        /// </summary>
        private IDimensioner TryInitializeDimensioner(bool mock)
        {
            if (mock)
                Log("Initializing simulated dimensioner...");
            else
                Log("Initializing dimensioner...");

            ReportDimensionerStatus(DimensionerStatus.Initializing, InitializingEventId);
            var detectedDimensionerKind = hardwareKey?.DimensionerKind;
            var dimensioner = mock ? new MockDimensioner() : detectedDimensionerKind switch
            {
                null or DimensionerKind.LaserVL53L1X => InitializeVl53l1xLaserDimensioner(),
                DimensionerKind.EXTERNAL_DeWalt => TryInitializeDewaltDimensioner(),
                DimensionerKind.EXTERNAL_JRT => TryInitializeJrtDimensioner(),
                _ => throw detectedDimensionerKind.DetectedUnknownKindException()
            };
            // Container dimensions are only read and logged here. A null record means no
            // calibration is configured, and the dimensioner is built either way.
            var containerDimensions = containerOptions.ToRecordOrDefault();
            Log(containerDimensions is null ? "Container dimensions *not* calibrated" : $"Using container dimensions {containerDimensions.Normalize().FormatLessPrecise()}");
            // Same metadata deduplication and background re-registration as for the weight sensor,
            // with its own lastMeta.
            if (dimensioner is IComponentMetaProvider metaProvider)
            {
                ComponentMeta? lastMeta = null;
                metaProvider.MetaChanged += (_, meta) =>
                {
                    if (!meta.Equals(lastMeta))
                    {
                        lastMeta = meta;
                        Task.Run(ReregisterDeviceAsync);
                    }
                };
            }
            ReportDimensionerStatus(DimensionerStatus.Initialized);
            return dimensioner;
        }

        /// <summary>
        /// Passes the configured application path and per-axis settings to a proxy. Each axis
        /// option is converted to a record separately.
        /// </summary>
        private IDimensioner InitializeVl53l1xLaserDimensioner()
        {
            Log("Initializing VL53L1X laser dimensioner...");
            return new Vl53l1xLaserDimensionerProxy(
                cppAppPath: laserDimensionerV1Options.CppAppPath,
                x: laserDimensionerV1Options.X.ToRecord(),
                y: laserDimensionerV1Options.Y.ToRecord(),
                z: laserDimensionerV1Options.Z.ToRecord());
        }

        /// <summary>
        /// The triplet manager is resolved from the hardware key. The configured reading offset and
        /// empty dimensions are passed to the adapter.
        /// </summary>
        private IDimensioner TryInitializeDewaltDimensioner()
        {
            Log("Initializing DW dimensioner...");
            return new DewaltTripletDimensionerAdapter(
                tripletDimensionerManager: PoorMansDependencyInjection.ResolveTripletDimensionerManager(hardwareKey),
                readingOffset: dewaltDimensionerV1Options.ReadingOffsetToSubtract,
                global::Evrelin.Scale.Core.Records.Dimensions.Empty);
        }

        /// <summary>
        /// Uses the same manager resolution as the DeWalt adapter but takes no reading offset.
        /// </summary>
        private IDimensioner TryInitializeJrtDimensioner()
        {
            Log("Initializing JR dimensioner...");
            return new JrtTripletDimensionerAdapter(
                tripletDimensionerManager: PoorMansDependencyInjection.ResolveTripletDimensionerManager(hardwareKey),
                global::Evrelin.Scale.Core.Records.Dimensions.Empty);
        }

        /// <summary>
        /// No kind detection applies here: outside mock mode this always builds the TCRT5000
        /// sensor, so it needs a GPIO controller.
        /// </summary>
        private IPackageDetectionSensor TryInitializePackageDetector(bool mock)
        {
            if (mock)
                Log("Initializing simulated package detection sensor...");
            else
                Log("Initializing package detection sensor...");

            ReportPackageDetectorStatus(PackageDetectorStatus.Initializing, InitializingEventId);
            var packageDetector = mock ? new MockPackageDetectionSensor() : TryInitializeTcrt5000InfraredPackageDetectionSensor();
            if (packageDetector is IComponentMetaProvider metaProvider)
            {
                ComponentMeta? lastMeta = null;
                metaProvider.MetaChanged += (_, meta) =>
                {
                    if (!meta.Equals(lastMeta))
                    {
                        lastMeta = meta;
                        Task.Run(ReregisterDeviceAsync);
                    }
                };
            }
            ReportPackageDetectorStatus(PackageDetectorStatus.Initialized);
            return packageDetector;
        }

        /// <summary>
        /// Throws NotSupportedException without a GPIO controller. The pins and default off value
        /// come from packageDetectorOptions.
        /// </summary>
        private IPackageDetectionSensor TryInitializeTcrt5000InfraredPackageDetectionSensor()
        {
            if (controller is null)
                throw new NotSupportedException("GPIO is not supported on this system.");

            return new Tcrt5000InfraredPackageDetectionSensor(
                controller: controller,
                defaultOffValue: packageDetectorOptions.DefaultOffValue,
                dataPinNumber: packageDetectorOptions.DataPin,
                controlPinNumber: packageDetectorOptions.ControlPin);
        }

        /// <summary>
        /// Passes the same refresh flag to all three devices. Each attach method returns early if
        /// its device is null, so a missing device is skipped.
        /// </summary>
        private void AttachDeviceOperationsEventHandlers(bool refreshOnBackgroundReading)
        {
            AttachScaleOperationsEventHandlers(refreshOnBackgroundReading);
            AttachDimensionerOperationsEventHandlers(refreshOnBackgroundReading);
            AttachPackageDetectorOperationsEventHandlers(refreshOnBackgroundReading);
        }

        /// <summary>
        /// Logging handlers are attached separately from operation handlers. Subscribing through
        /// both gives each event both a status update and a log line.
        /// </summary>
        private void AttachDeviceLoggingEventHandlers()
        {
            AttachScaleLoggingEventHandlers();
            AttachDimensionerLoggingEventHandlers();
            AttachPackageDetectorLoggingEventHandlers();
        }

        /// <summary>
        /// Only the dimensioner gets resilience handlers; the scale and package detector get none
        /// here.
        /// </summary>
        private void AttachDeviceResilienceEventHandlers()
        {
            AttachDimensionerResilienceEventHandlers();
        }

        /// <summary>
        /// The tare step runs first, and an unknown tare action throws before any device is
        /// started.
        /// </summary>
        private void RunDevices(TareAction tareAction)
        {
            switch (tareAction)
            {
                case TareAction.UseCurrentReading:
                    ReadTara();
                    break;
                case TareAction.ZeroOut:
                    ZeroOutTara();
                    break;
                case TareAction.RestoreLast:
                    RestoreLastTara();
                    break;
                default:
                    throw new NotSupportedException($"Unknown tare action {tareAction}!");
            }

            // Only scales that read in the background are started. Any other scale is not started
            // here.
            if (scale is IBackgroundWeightSensor backgroundScale)
            {
                Log("Starting weight sensor background reading...");
                backgroundScale.Start();
            }

            // Both the DeviceHasDimensioner flag and a non-null dimensioner are needed; the
            // null-conditional call makes a null dimensioner a no-op.
            if (DeviceHasDimensioner)
            {
                Log("Starting dimensioner background reading...");
                dimensioner?.Start();
            }

            // A package detector that exists but is disabled in its options is never started.
            if (packageDetector is not null && packageDetectorOptions.IsEnabled)
            {
                Log("Starting package detector background reading...");
                packageDetector.Start();
            }
        }

        /// <summary>
        /// Operation handlers turn device events into status reports, data refreshes and SignalR
        /// updates. Without a scale nothing is attached.
        /// </summary>
        private void AttachScaleOperationsEventHandlers(bool refreshOnBackgroundReading)
        {
            if (scale is null)
                return;

            // Tare handlers are wired only if the scale reports that it supports taring. Both the
            // start and the end of a tare calculation clear the displayed weight.
            if (scale is ITareable tareableScale && tareableScale.DeviceSupportsTaring)
            {
                tareableScale.TareCalculating += (s, _) => ClearWeight();
                tareableScale.TareCalculated += (s, _) => ClearWeight();
                tareableScale.TareCalculating += (s, _) => ReportScaleStatus(ScaleStatus.CalculatingTare);
                tareableScale.TareCalculated += (s, w) => ReportScaleStatus(ScaleStatus.CalculatedTare);
                tareableScale.TareCalculating += (s, _) => PerformAsync(() => UpdateSignalRForTareCalculating());
                tareableScale.TareCalculated += (s, tare) => PerformAsync(() => UpdateSignalRForTareCalculated(tare));
            }

            if (scale is IBackgroundWeightSensor backgroundScale)
            {
                // ReadingReceived, ErrorReceived and StatusReceived all go through the same
                // throttler instance, while ReadingLost uses its own signalRThrottler.
                var throttler = new DebounceDispatcher();
                var signalRThrottler = new DebounceDispatcher();
                backgroundScale.Started += (s, _) => ReportScaleStatus(ScaleStatus.BackgroundReadingStarted);
                backgroundScale.Stopped += (s, _) => ReportScaleStatus(ScaleStatus.NotRunning);
                // An interruption is reported with NoMoreEventsId rather than a throttled event
                // id.
                backgroundScale.Interrupted += (s, _) => ReportScaleStatus(ScaleStatus.BackgroundReadingInterrupted, NoMoreEventsId);
                // With the refresh flag off, readings and reading losses neither refresh data nor
                // reach SignalR, but errors and status changes are still reported.
                if (refreshOnBackgroundReading)
                {
                    backgroundScale.ReadingReceived += (s, w) => throttler.Throttle(throttlingOptions.ScaleReadings, eventId =>
                    {
                        RefreshData();
                        ReportScaleStatus(ScaleStatus.SuccessfulReading, eventId);
                    });
                    // A lost reading refreshes data and sends the exception to SignalR, both under
                    // the separate throttler.
                    backgroundScale.ReadingLost += (s, exception) => signalRThrottler.Throttle(throttlingOptions.ScaleReadings, eventId =>
                    {
                        RefreshData();
                        PerformAsync(() => UpdateSignalRForScaleInterrupted(exception));
                    });
                }
                backgroundScale.ErrorReceived += (s, e) => throttler.Throttle(throttlingOptions.ScaleErrors, eventId => ReportScaleStatus(ScaleStatus.ErrorReading, eventId));
                // The received device status is forwarded unchanged as the scale status, throttled
                // with the error interval.
                backgroundScale.StatusReceived += (s, e) => throttler.Throttle(throttlingOptions.ScaleErrors, eventId => ReportScaleStatus(e, eventId));
            }
        }

        /// <summary>
        /// Interrupted and ErrorReceived each get two handlers: one reports the status and one
        /// updates SignalR.
        /// </summary>
        private void AttachDimensionerOperationsEventHandlers(bool refreshOnBackgroundReading)
        {
            if (dimensioner is null)
                return;

            var throttler = new DebounceDispatcher();
            dimensioner.Started += (s, _) => ReportDimensionerStatus(DimensionerStatus.BackgroundReadingStarted);
            dimensioner.Stopped += (s, _) => ReportDimensionerStatus(DimensionerStatus.NotRunning);
            dimensioner.Interrupted += (s, _) => ReportDimensionerStatus(DimensionerStatus.BackgroundReadingInterrupted, NoMoreEventsId);
            dimensioner.Interrupted += (s, exception) => PerformAsync(() => UpdateSignalRForDimensionerInterrupted(exception));
            if (refreshOnBackgroundReading)
                dimensioner.ReadingReceived += (s, d) => throttler.Throttle(throttlingOptions.DimensionerReadings, eventId =>
                {
                    RefreshData();
                    ReportDimensionerStatus(DimensionerStatus.SuccessfulReading, eventId);
                });
            dimensioner.ErrorReceived += (s, e) => throttler.Throttle(throttlingOptions.DimensionerErrors, eventId => ReportDimensionerStatus(DimensionerStatus.ErrorReading, eventId));
            // Unlike the status report above, this SignalR update is not throttled, so each error
            // message is sent.
            dimensioner.ErrorReceived += (s, m) => PerformAsync(() => UpdateSignalRForDimensionerError(m));
        }

        /// <summary>
        /// Mirrors the dimensioner wiring, but errors only produce a throttled status report and no
        /// SignalR update.
        /// </summary>
        private void AttachPackageDetectorOperationsEventHandlers(bool refreshOnBackgroundReading)
        {
            if (packageDetector is null)
                return;

            var throttler = new DebounceDispatcher();
            packageDetector.Started += (s, _) => ReportPackageDetectorStatus(PackageDetectorStatus.BackgroundReadingStarted);
            packageDetector.Stopped += (s, _) => ReportPackageDetectorStatus(PackageDetectorStatus.NotRunning);
            packageDetector.Interrupted += (s, _) => ReportPackageDetectorStatus(PackageDetectorStatus.BackgroundReadingInterrupted, NoMoreEventsId);
            packageDetector.Interrupted += (s, exception) => PerformAsync(() => UpdateSignalRForPackageDetectorInterrupted(exception));
            if (refreshOnBackgroundReading)
                packageDetector.ReadingReceived += (s, d) => throttler.Throttle(throttlingOptions.PackageDetectorReadings, eventId =>
                {
                    // The reported status comes from the detector's last reading: null gives
                    // ErrorReading, true gives PackageDetected and false gives NothingDetected. It
                    // is computed before RefreshData runs.
                    var lastReading = packageDetector?.UseLastReading();
                    var packageDetectorStatus = lastReading is null ? PackageDetectorStatus.ErrorReading : (bool)lastReading ? PackageDetectorStatus.SuccessfulReadingPackageDetected : PackageDetectorStatus.SuccessfulReadingNothingDetected;
                    RefreshData();
                    ReportPackageDetectorStatus(packageDetectorStatus, eventId);
                });
            packageDetector.ErrorReceived += (s, e) => throttler.Throttle(throttlingOptions.PackageDetectorErrors, eventId => ReportPackageDetectorStatus(PackageDetectorStatus.ErrorReading, eventId));
        }

        /// <summary>
        /// Adds log lines for the same scale events that the operation handlers turn into status
        /// updates.
        /// </summary>
        private void AttachScaleLoggingEventHandlers()
        {
            if (scale is null)
                return;

            if (scale is ITareable tareableScale && tareableScale.DeviceSupportsTaring)
            {
                tareableScale.TareCalculating += (s, _) => Log("Calculating tare...");
                // The tare is converted to the current WeightUnit before formatting.
                tareableScale.TareCalculated += (s, w) => Log($"Calculated tare {w.In(WeightUnit).FormatLessPrecise()}");
            }

            if (scale is IBackgroundWeightSensor backgroundScale)
            {
                backgroundScale.Started += (s, _) => Log("Scale started");
                backgroundScale.Stopped += (s, _) => Log("Scale stopped");
                backgroundScale.Interrupted += (s, _) => LogError("Scale interrupted!");
                backgroundScale.ErrorReceived += (s, e) => LogError($"Scale error: {e}");
                // Uses the status's display text when there is one and falls back to its device
                // status text when Display returns null.
                backgroundScale.StatusReceived += (s, e) => LogWarning($"Scale status changed: {e.Display() ?? e.DeviceStatusText()}");
            }
        }
    }
}
