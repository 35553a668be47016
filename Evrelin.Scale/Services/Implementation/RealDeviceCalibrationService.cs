/*
 * Calibrates a physical device's weight sensor and then its dimensioner, and stores the measured
 * baselines in writable options. A hardware key, read once per run, selects which scale and
 * dimensioner code to use. When the key or its kind is missing, it falls back to the Kern GPIO
 * scale and the VL53L1X laser. Each calibration builds its device objects locally and gathers
 * readings through helpers of CalibrationServiceBase. It reduces those readings to one value and
 * disposes the devices. GPIO scales produce a raw double, while USB and UART scales produce a
 * Weight, and each result type has its own save path; container dimensions are saved only after a
 * dimensioner run returns a value.
 */
using System;
using System.Collections.Generic;
using System.Device.Gpio;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OneOf;
using Evrelin.Scale.Common.Helpers;
using static Evrelin.Scale.Constants;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.CrossPlatform.Devices;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Core.Logging;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Devices;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Devices;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.RaspberryPi.Implementations;
using Evrelin.Scale.External.Dimensioner.Windows.Implementations;
using Evrelin.Scale.External.LibUsb.Contracts;
using Evrelin.Scale.External.LibUsb.Implementations;
using Evrelin.Scale.External.Pennsylvania.Implementations;
using Evrelin.Scale.External.RaspberryPi.Contracts;
using Evrelin.Scale.External.RaspberryPi.Services;
using Evrelin.Scale.External.Services;
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.External.Core;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Models;
using Evrelin.Scale.RaspberryPi.Devices;
using Evrelin.Scale.RaspberryPi.Extensions;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Records;
using Evrelin.Scale.Services.Abstract;
using Evrelin.Scale.Services.Contracts;
using static Evrelin.Scale.Constants.Dimensioner;

namespace Evrelin.Scale.Services.Implementation;

public class RealDeviceCalibrationService : CalibrationServiceBase, IRealDeviceCalibrationService
{
    private readonly IHardwareKeyDevice hardwareKeyDevice;

    // Scales
    private readonly JrtDimensionerV1Options jrtDimensionerV1Options;
    /// <summary>
    /// These option fields are taken from .Value once in the constructor and are only read
    /// afterwards, to build sensors. Baselines are written through the IWritableOptions fields
    /// below instead.
    /// </summary>
    private readonly LaserDimensionerV1Options laserDimensionerV1Options;
    private readonly DewaltDimensionerV1Options dewaltDimensionerV1Options;
    private readonly InfraredPackageDetectorV1Options packageDetectorV1Options;
    private readonly KernScaleV1Options kernScaleV1Options;
    private readonly AdsScaleV2Options adsScaleV2Options;
    private readonly UsbScaleV2Options usbScaleV2Options;
    private readonly SupportedHidScalesOptions supportedHidScalesOptions;
    private readonly ThrottlingOptions throttlingOptions;
    /// <summary>
    /// Shared by both calibrations: the scale path zeroes the tare in it, and the dimensioner path
    /// saves the container dimensions into it.
    /// </summary>
    private readonly IWritableOptions<ContainerOptions> writableContainerOptions;
    private readonly IWritableOptions<KernScaleV1Options> writableKernScaleV1Options;
    private readonly IWritableOptions<AdsScaleV2Options> writableAdsScaleV2Options;
    private readonly IWritableOptions<UsbScaleV2Options> writableUsbScaleV2Options;
    private readonly IWritableOptions<UartScaleV2Options> writableUartScaleV2Options;


    public RealDeviceCalibrationService(
        IHardwareKeyDevice hardwareKeyDevice,
        IOptions<LaserDimensionerV1Options> laserDimensionerV1Options,
        IOptions<DewaltDimensionerV1Options> dewaltDimensionerV1Options,
        IOptions<JrtDimensionerV1Options> jrtDimensionerV1Options,
        IOptions<InfraredPackageDetectorV1Options> packageDetectorOptions,
        IOptions<SupportedHidScalesOptions> supportedHidScalesOptions,
        IOptions<ThrottlingOptions> throttlingOptions,
        IWritableOptions<ContainerOptions> writableContainerOptions,
        IWritableOptions<KernScaleV1Options> writableKernScaleV1Options,
        IWritableOptions<AdsScaleV2Options> writableAdsScaleV2Options,
        IWritableOptions<UsbScaleV2Options> writableUsbScaleV2Options,
        IWritableOptions<UartScaleV2Options> writableUartScaleV2Options)
    {
        this.hardwareKeyDevice = hardwareKeyDevice;
        this.jrtDimensionerV1Options = jrtDimensionerV1Options.Value;
        this.laserDimensionerV1Options = laserDimensionerV1Options.Value;
        this.dewaltDimensionerV1Options = dewaltDimensionerV1Options.Value;
        packageDetectorV1Options = packageDetectorOptions.Value;
        // The Kern, ADS and USB values come from the writable options' Value, while the other
        // settings come from read-only IOptions. The UART options are held only as a writable
        // handle, since nothing here reads them.
        kernScaleV1Options = writableKernScaleV1Options.Value;
        adsScaleV2Options = writableAdsScaleV2Options.Value;
        usbScaleV2Options = writableUsbScaleV2Options.Value;
        this.supportedHidScalesOptions = supportedHidScalesOptions.Value;
        this.throttlingOptions = throttlingOptions.Value;

        this.writableContainerOptions = writableContainerOptions;
        this.writableKernScaleV1Options = writableKernScaleV1Options;
        this.writableAdsScaleV2Options = writableAdsScaleV2Options;
        this.writableUsbScaleV2Options = writableUsbScaleV2Options;
        this.writableUartScaleV2Options = writableUartScaleV2Options;
    }

    public async Task<IEnumerable<bool>> PerformCalibrationAsync(CancellationToken cancellationToken = default)
    {
        // TryReadHardwareKey may yield null, and both calibrations treat a null key like a key
        // with a null kind, falling back to the default devices.
        var hardwareKey = hardwareKeyDevice.TryReadHardwareKey();

        // The steps run in sequence, scale first. A NotSupportedException from the scale path (no
        // GPIO or an unsupported OS) is not caught there, so it ends the run before the
        // dimensioner is tried. The dimensioner path catches that exception and reports false
        // instead.
        var scaleCalibrated = await PerformScaleCalibrationAsync(hardwareKey, cancellationToken);
        var dimensionerCalibrated = await PerformDimensionerCalibrationAsync(hardwareKey, cancellationToken);
        // The order is fixed: index 0 holds the scale result and index 1 the dimensioner result.
        return new List<bool> { scaleCalibrated, dimensionerCalibrated };
    }

    private async Task<bool> PerformScaleCalibrationAsync(HardwareKey? hardwareKey, CancellationToken cancellationToken = default)
    {
        // Both GPIO arms yield a double (case T0), and both external arms yield a Weight? (case
        // T1), which is null when no readings arrived. Any other kind throws the exception built
        // by DetectedUnknownKindException.
        OneOf<double, Weight> result = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.Kern => CalibrateHx711Scale(cancellationToken),
            WeightSensorKind.Ads => CalibrateAdsScale(cancellationToken),
            WeightSensorKind.Usb => await CalibrateExternalScaleAsync(ShortCalibrationDuration, hardwareKey, cancellationToken),
            WeightSensorKind.Uart => await CalibrateExternalUartScaleAsync(ShortCalibrationDuration, hardwareKey, cancellationToken),
            var x => throw x.DetectedUnknownKindException(),
        };

        // A null Weight means the external scale delivered no readings. Returning here leaves both
        // the tare and the stored baseline unchanged.
        if (result.IsT1 && result.AsT1 is null)
        {
            return false;
        }

        // Zeroing happens only after a usable reading has been obtained, and before the new
        // baseline is written.
        ZeroOutTare(writableContainerOptions);

        // Both action selectors are built for every kind, but OneOf.Switch invokes only the one
        // matching the stored case. For a USB key, for example, this double action resolves to the
        // throwing lambda, yet it is never called because the result holds a Weight. The throwing
        // fallbacks fire only if the kind and the result type disagree.
        Action<double> saveRawBaseWeightAction = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.Kern => SaveKernScaleRawBaseWeight,
            WeightSensorKind.Ads => SaveAdsScaleRawBaseWeight,
            _ => _ => throw (hardwareKey?.WeightSensorKind).DetectedUnknownKindException(),
        };

        // The result.Value guards hold for USB and UART at this point, because a null Weight has
        // already returned false above.
        Action<Weight> saveExternalRawBaseWeightAction = hardwareKey?.WeightSensorKind switch
        {
            WeightSensorKind.Usb when result.Value is not null => SaveExternalScaleRawBaseWeight,
            WeightSensorKind.Uart when result.Value is not null => SaveExternalUartScaleRawBaseWeight,
            _ => _ => throw (hardwareKey?.WeightSensorKind).DetectedUnknownKindException()
        };

        result.Switch(
            saveRawBaseWeightAction,
            saveExternalRawBaseWeightAction);

        return true;
    }

    private void SaveKernScaleRawBaseWeight(double rawBaseWeight)
    {
        // The double is cast to int, which drops the fraction toward zero: 8421.9 raw units is
        // saved as 8421, and -12.7 as -12.
        writableKernScaleV1Options.Update(options => options.RawBaseWeight = (int)rawBaseWeight);
    }

    private void SaveAdsScaleRawBaseWeight(double rawBaseWeight)
    {
        writableAdsScaleV2Options.Update(options => options.RawBaseWeight = (int)rawBaseWeight);
    }

    private void SaveExternalScaleRawBaseWeight(Weight rawBaseWeight)
    {
        // External scales keep their baseline as a Weight, which is converted with ToMutable
        // before being written into the options.
        writableUsbScaleV2Options.Update(options => options.RawBaseWeight = rawBaseWeight.ToMutable());
    }

    private void SaveExternalUartScaleRawBaseWeight(Weight rawBaseWeight)
    {
        writableUartScaleV2Options.Update(options => options.RawBaseWeight = rawBaseWeight.ToMutable());
    }

    private GpioController InitializeGpioController()
    {
        GpioController gpioController;
        try
        {
            // A PlatformNotSupportedException raised inside this try is rethrown as
            // NotSupportedException, the type PerformDimensionerCalibrationAsync catches. On the
            // scale path it is not caught and reaches the caller of PerformCalibrationAsync.
            ReportStep("Initializing GPIO controller...");
            gpioController = new GpioController();
            ResetPackageDetector(gpioController);
            return gpioController;
        }
        catch (PlatformNotSupportedException)
        {
            throw new NotSupportedException("GPIO is not supported on this system.");
        }
    }

    private void ResetPackageDetector(GpioController controller)
    {
        // With no package detector configured, nothing is reset and the controller is returned as
        // is.
        if (packageDetectorV1Options.IsEmpty)
        {
            return;
        }

        ReportStep("Resetting package detector...");
        // The sensor is created on the given controller and disposed at once with an empty body.
        // Its only effect is whatever its constructor and Dispose do to the configured data and
        // control pins.
        using (new Tcrt5000InfraredPackageDetectionSensor(controller,
                   packageDetectorV1Options.DefaultOffValue,
                   packageDetectorV1Options.DataPin,
                   packageDetectorV1Options.ControlPin))
        {
        }
    }

    private double CalibrateHx711Scale(CancellationToken cancellationToken = default)
    {
        // Using declarations dispose in reverse order, so the weight sensor is released before the
        // GPIO controller it runs on.
        using var gpioController = InitializeGpioController();

        ReportStep("Initializing Kern EOE 100K-2 weight sensor...");
        // The sensor receives the currently stored RawBaseWeight along with the gain, coefficient
        // and filtering settings from the options values.
        using var weightSensor = new KernEoe100k2bWeightSensor(gpioController, kernScaleV1Options.ClockPin,
            kernScaleV1Options.DataPin, kernScaleV1Options.Gain, kernScaleV1Options.RawToGramsCoefficient,
            kernScaleV1Options.RawBaseWeight, kernScaleV1Options.OutlierReadingsMiddlePercentage, kernScaleV1Options.MovingAverageStepsBack, kernScaleV1Options.RemoveGramPrecision);

        ReportStep("Reading data from weight sensor...");
        // CollectRawReadings and CalculateRawBaseWeight come from CalibrationServiceBase. The
        // returned double becomes the new Kern RawBaseWeight after truncation in
        // SaveKernScaleRawBaseWeight.
        var rawReadings = CollectRawReadings(weightSensor);

        ReportStep("Calculating...");
        return CalculateRawBaseWeight(rawReadings);
    }

    private double CalibrateAdsScale(CancellationToken cancellationToken = default)
    {
        using var gpioController = InitializeGpioController();

        ReportStep("Initializing ADS1230 weight sensor...");
        // Same sequence as the Kern path, but with the ADS1230 sensor built from the ADS options.
        // The result is saved by SaveAdsScaleRawBaseWeight.
        using var weightSensor = new Ads1230WeightSensor(gpioController, adsScaleV2Options.ClockPin,
            adsScaleV2Options.DataPin, adsScaleV2Options.Gain, adsScaleV2Options.RawToGramsCoefficient,
            adsScaleV2Options.RawBaseWeight, adsScaleV2Options.OutlierReadingsMiddlePercentage, adsScaleV2Options.MovingAverageStepsBack, adsScaleV2Options.RemoveGramPrecision);

        ReportStep("Reading data from weight sensor...");
        var rawReadings = CollectRawReadings(weightSensor);

        ReportStep("Calculating...");
        return CalculateRawBaseWeight(rawReadings);
    }

    private async Task<Weight?> CalibrateExternalScaleAsync(TimeSpan duration, HardwareKey? hardwareKey, CancellationToken cancellationToken = default)
    {
        ReportStep("Initializing weight sensor...");
        IHidSharpHidEnumeratorService enumerator = new HidSharpHidEnumeratorService();
        IBashCommandService bashCommandService = new BashCommandService();
        // Linux and Raspbian both read HID streams through bash commands, and Windows reads them
        // through HidSharp. Any other system throws NotSupportedException, which
        // PerformScaleCalibrationAsync does not catch.
        var streamProvider = OperatingSystemHelper.OperatingSystem switch
        {
            KnownOperatingSystem.Linux => (IHidStreamProvider)new BashHidStreamProvider(bashCommandService),
            KnownOperatingSystem.Raspbian => new BashHidStreamProvider(bashCommandService),
            KnownOperatingSystem.Windows => new HidSharpHidStreamProvider(enumerator),
            _ => throw new NotSupportedException("Serial device enumeration is not supported on this system.")
        };
        IHidScaleStreamInspector streamInspector = new HidScaleStreamInspector();
        // Unlike the GPIO sensors, this one is given no stored base weight. The throttling value
        // is read as milliseconds, so UsbEvents = 200 becomes a 200 ms TimeSpan.
        using var scale = new ExternalWeightSensor(enumerator, streamProvider, streamInspector,
            supportedHidScalesOptions.ExtractSupportedHidScales(),
            TimeSpan.FromMilliseconds(throttlingOptions.UsbEvents), rawBaseWeight: null, deviceVersion: hardwareKey?.DeviceVersion);
        ReportStep("Reading data from weight sensor...");
        var rawReadingsOrError = await CollectReadingsOrErrorExternalWeightSensorAsync(scale, duration, cancellationToken);
        // When the collected result holds no readings, null is returned, and
        // PerformScaleCalibrationAsync turns that into false.
        if (!rawReadingsOrError.Readings.Any())
        {
            return null;
        }

        ReportStep("Calculating...");
        return CalculateRawBaseWeight(rawReadingsOrError);
    }

    private async Task<Weight?> CalibrateExternalUartScaleAsync(TimeSpan duration, HardwareKey? hardwareKey,
        CancellationToken cancellationToken = default)
    {
        ReportStep("Initializing weight sensor...");
        using IUsbEnumeratorService usbEnumeratorService = new UsbEnumeratorService();
        IPennsylvaniaScaleSerialPortProvider portProvider = new PennsylvaniaScaleSerialPortProvider();
        // The UART sensor uses the same throttling interval as the USB path. Both the USB
        // enumerator and the sensor are disposed when the method ends.
        using var scale = new ExternalUartWeightSensor(usbEnumeratorService, portProvider, TimeSpan.FromMilliseconds(throttlingOptions.UsbEvents));
        ReportStep("Reading data from weight sensor...");
        var rawReadingsOrError =
            await CollectReadingsOrErrorExternalUartWeightSensorAsync(scale, duration, cancellationToken);
        if (!rawReadingsOrError.Readings.Any())
        {
            return null;
        }

        ReportStep("Calculating...");
        return CalculateRawBaseWeight(rawReadingsOrError);
    }

    private async Task<bool> PerformDimensionerCalibrationAsync(HardwareKey? hardwareKey, CancellationToken cancellationToken = default)
    {
        Dimensions dimensions;

        try
        {
            // The switch picks a task, and both the switch and the await sit inside the try. As a
            // result, a NotSupportedException from an external path's OS switch is caught below.
            // The DeWalt device gets LongCalibrationDuration; the laser and JRT devices get
            // ShortCalibrationDuration.
            dimensions = await (hardwareKey?.DimensionerKind switch
            {
                null or DimensionerKind.LaserVL53L1X => CalibrateVl53l1xLaserDimensionerAsync(ShortCalibrationDuration, cancellationToken),
                DimensionerKind.EXTERNAL_DeWalt => CalibrateExternalDewaltDimensionerAsync(LongCalibrationDuration, cancellationToken),
                DimensionerKind.EXTERNAL_JRT => CalibrateExternalJrtDimensionerAsync(ShortCalibrationDuration, cancellationToken),
                var x => throw x.DetectedUnknownKindException(),
            });
        }
        catch (NotSupportedException)
        {
            // Only NotSupportedException is turned into false, and other exceptions propagate.
            // Either way, the stored container dimensions are left untouched.
            return false;
        }

        // Dimensions are written only after a calibration has returned a value without throwing.
        SaveContainerDimensions(writableContainerOptions, dimensions);
        return true;
    }


    private async Task<Dimensions> CalibrateVl53l1xLaserDimensionerAsync(TimeSpan duration, CancellationToken cancellationToken = default)
    {
        ReportStep("Initializing VL53L1X laser dimensioner...");
        // The proxy is built from the configured app path and per-axis settings before the init
        // script runs.
        using var dimensioner = new Vl53l1xLaserDimensionerProxy(laserDimensionerV1Options.CppAppPath,
            laserDimensionerV1Options.X.ToRecord(),
            laserDimensionerV1Options.Y.ToRecord(),
            laserDimensionerV1Options.Z.ToRecord());

        ReportStep("Starting laser sensor initialization script... ");
        // The init script is optional. When one is started, reading collection begins only after
        // the script process has exited.
        using var initProcess = laserDimensionerV1Options.StartInitBashScriptProcessOrDefault();
        initProcess?.WaitForExit();

        var readingsOrError = await CollectReadingsOrErrorsDimensionerAsync(dimensioner, duration, cancellationToken);


        ReportStep("Calculating...");
        return CalculateDimensions(readingsOrError);
    }

    private async Task<Dimensions> CalibrateExternalDewaltDimensionerAsync(TimeSpan duration, CancellationToken cancellationToken = default)
    {
        ReportStep("Initializing External DW dimensioner...");
        // Messages sent to this logger are discarded by the empty callback.
        ILogger logger = new GenericLogger(message =>
        {
        });
        // Same platform choice as the HID path. Unsupported systems throw NotSupportedException,
        // which PerformDimensionerCalibrationAsync catches.
        ISerialDeviceEnumerationService serialDeviceEnumerationService = OperatingSystemHelper.OperatingSystem switch
        {
            KnownOperatingSystem.Linux => new BashSerialDeviceEnumerationService(),
            KnownOperatingSystem.Raspbian => new BashSerialDeviceEnumerationService(),
            KnownOperatingSystem.Windows => new SerialPortStreamSerialDeviceEnumerationService(),
            _ => throw new NotSupportedException("Serial device enumeration is not supported on this system.")
        };
        var serialPortProvider =
            new DewaltDimensionerSerialPortProvider(serialDeviceEnumerationService, logger);
        // The same serial port provider is shared by the single-device manager and by the triplet
        // manager that wraps it.
        IDimensionerManager dimensionerManager =
            new DimensionerManager(serialPortProvider, logger);
        ITripletDimensionerManager reader =
            new TripletDimensionerManager(serialPortProvider, dimensionerManager, logger);

        // A missing CalibrationOffset falls back to Dimensions.Empty. The DeWalt adapter also
        // receives ReadingOffsetToSubtract, which the JRT adapter does not.
        using var dimensioner = new DewaltTripletDimensionerAdapter(reader,
            dewaltDimensionerV1Options.ReadingOffsetToSubtract, dewaltDimensionerV1Options.CalibrationOffset ?? Dimensions.Empty);


        // This uses the duration chosen by the caller, which is LongCalibrationDuration for this
        // device.
        var readingsOrError = await CollectReadingsOrErrorsDimensionerAsync(dimensioner, duration, cancellationToken);

        ReportStep("Calculating...");
        return CalculateDimensions(readingsOrError);
    }

    private async Task<Dimensions> CalibrateExternalJrtDimensionerAsync(TimeSpan duration, CancellationToken cancellationToken = default)
    {
        ReportStep("Initializing External JR dimensioner...");
        ILogger logger = new GenericLogger(message =>
        {
        });
        ISerialDeviceEnumerationService serialDeviceEnumerationService = OperatingSystemHelper.OperatingSystem switch
        {
            KnownOperatingSystem.Linux => new BashSerialDeviceEnumerationService(),
            KnownOperatingSystem.Raspbian => new BashSerialDeviceEnumerationService(),
            KnownOperatingSystem.Windows => new SerialPortStreamSerialDeviceEnumerationService(),
            _ => throw new NotSupportedException("Serial device enumeration is not supported on this system.")
        };
        var serialPortProvider =
            new JrtDimensionerSerialPortProvider(serialDeviceEnumerationService, logger);
        IDimensionerManager dimensionerManager =
            new DimensionerManager(serialPortProvider, logger);
        ITripletDimensionerManager reader =
            new TripletDimensionerManager(serialPortProvider, dimensionerManager, logger);

        // Same wiring as the DeWalt path, but with the JRT port provider and only a calibration
        // offset, again defaulting to Dimensions.Empty.
        using var dimensioner =
            new JrtTripletDimensionerAdapter(reader, jrtDimensionerV1Options.CalibrationOffset ?? Dimensions.Empty);


        var readingsOrError = await CollectReadingsOrErrorsDimensionerAsync(dimensioner, duration, cancellationToken);

        ReportStep("Calculating...");
        // CalculateDimensions from the base class reduces the collected readings to the dimensions
        // that PerformDimensionerCalibrationAsync saves.
        return CalculateDimensions(readingsOrError);
    }
}
