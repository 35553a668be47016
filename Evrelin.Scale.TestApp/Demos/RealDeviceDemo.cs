/*
 * Builds the real devices for a console demo from the hardware key and option objects. It then
 * runs the demo or, when calibration is missing, offers the calibration flow instead. The key
 * selects the scale options, the weight sensor implementation and the dimensioner implementation,
 * and a missing key yields a Kern sensor with a VL53L1X laser dimensioner. The infrared detector
 * is built only when its options are not empty. Every device is declared with using, so all are
 * disposed when RunAsync returns, after the demo or the calibration branch alike.
 */
using System.Device.Gpio;

using Microsoft.Extensions.Configuration;

using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.CrossPlatform.Devices;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Devices;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Devices;
using Evrelin.Scale.External.LibUsb.Contracts;
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Extensions;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Services;
using Evrelin.Scale.TestApp.Calibrations;
using Evrelin.Scale.TestApp.Common.Helpers;

namespace Evrelin.Scale.TestApp.Demos;

public static class RealDeviceDemo
{
    public static async Task RunAsync(IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice,
        ContainerOptions containerOptions,
        KernScaleV1Options scaleV1Options,
        AdsScaleV2Options scaleV2Options,
        UsbScaleV2Options scaleUsbV2Options,
        UartScaleV2Options scaleUartV2Options,
        LaserDimensionerV1Options laserDimensionerOptions,
        InfraredPackageDetectorV1Options packageDetectorOptions,
        IHidSharpHidEnumeratorService hidSharpHidEnumeratorService,
        IUsbEnumeratorService usbEnumeratorService,
        IHidStreamProvider hidStreamProvider,
        IHidScaleStreamInspector hidScaleStreamInspector,
        IEnumerable<SupportedHidScale> supportedHidScales,
        IPennsylvaniaScaleSerialPortProvider pennsylvaniaScaleSerialPortProvider,
        ITripletDimensionerManager tripletDimensionerManager,
        DewaltDimensionerV1Options dewaltDimensionerOptions,
        JrtDimensionerV1Options jrtDimensionerOptions)
    {
        // The key may be null; each switch below maps null to a default kind, and unrecognised
        // enum values throw the exception built by DetectedUnknownKindException.
        HardwareKey? hardwareKey = hardwareKeyDevice.TryReadHardwareKey();

        // Weight Sensor

        CommonScaleOptionsBase scaleOptions = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.Kern => scaleV1Options,
            WeightSensorKind.Ads => scaleV2Options,
            WeightSensorKind.Usb => scaleUsbV2Options,
            WeightSensorKind.Uart => scaleUartV2Options,
            _ => throw (hardwareKey?.WeightSensorKind).DetectedUnknownKindException()
        };

        // Lazy defers creating the GPIO controller until a branch reads Value, so a USB or UART
        // weight sensor with no infrared detector never creates one; hence the separate nullable
        // variable guarded by IsValueCreated.
        Lazy<GpioController> gpioController = new(() => new());
        
        using IWeightSensor weightSensor = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.Kern => new Evrelin.Scale.RaspberryPi.Devices.KernEoe100k2bWeightSensor(
                gpioController.Value,
                scaleV1Options.ClockPin,
                scaleV1Options.DataPin,
                scaleV1Options.Gain,
                scaleV1Options.RawToGramsCoefficient,
                scaleV1Options.RawBaseWeight,
                scaleV1Options.OutlierReadingsMiddlePercentage,
                scaleV1Options.MovingAverageStepsBack,
                scaleV1Options.RemoveGramPrecision
            ),
            WeightSensorKind.Ads => new Evrelin.Scale.RaspberryPi.Devices.Ads1230WeightSensor(
                gpioController.Value,
                scaleV2Options.ClockPin,
                scaleV2Options.DataPin,
                scaleV2Options.Gain,
                scaleV2Options.RawToGramsCoefficient,
                scaleV2Options.RawBaseWeight,
                scaleV2Options.OutlierReadingsMiddlePercentage,
                scaleV2Options.MovingAverageStepsBack,
                scaleV2Options.RemoveGramPrecision
            ),
            WeightSensorKind.Usb => new ExternalWeightSensor(
                hidSharpHidEnumeratorService,
                hidStreamProvider,
                hidScaleStreamInspector,
                supportedHidScales,
                Constants.UsbEventsThrottlingTime,
                scaleUsbV2Options.RawBaseWeightIfApplicable,
                hardwareKey?.DeviceVersion
            ),
            WeightSensorKind.Uart => new ExternalUartWeightSensor(
                usbEnumeratorService,
                pennsylvaniaScaleSerialPortProvider,
                Constants.UsbEventsThrottlingTime,
                scaleUartV2Options
            ),
            _ => throw (hardwareKey?.WeightSensorKind).DetectedUnknownKindException()
        };

        // Dimensioner

        using IDimensioner? dimensioner = hardwareKey?.DimensionerKind switch
        {
            DimensionerKind.Unknown => null,
            null or DimensionerKind.LaserVL53L1X => new Evrelin.Scale.RaspberryPi.Devices.Vl53l1xLaserDimensionerProxy(
                laserDimensionerOptions.CppAppPath,
                laserDimensionerOptions.X.ToRecord(),
                laserDimensionerOptions.Y.ToRecord(),
                laserDimensionerOptions.Z.ToRecord()
            ),
            DimensionerKind.EXTERNAL_DeWalt => new DewaltTripletDimensionerAdapter(
                tripletDimensionerManager ?? throw new ArgumentNullException($"Failed to initiate dimensioner of kind {hardwareKey?.DimensionerKind}: '{nameof(tripletDimensionerManager)}' was null!"),
                dewaltDimensionerOptions.ReadingOffsetToSubtract,
                Dimensions.Empty
            ),
            DimensionerKind.EXTERNAL_JRT => new JrtTripletDimensionerAdapter(
                tripletDimensionerManager ?? throw new ArgumentNullException($"Failed to initiate dimensioner of kind {hardwareKey?.DimensionerKind}: '{nameof(tripletDimensionerManager)}' was null!"),
                Dimensions.Empty
            ),
            _ => throw (hardwareKey?.DimensionerKind).DetectedUnknownKindException()
        };

        // Package Detection

        using Evrelin.Scale.RaspberryPi.Devices.Tcrt5000InfraredPackageDetectionSensor? packageDetectionSensor = packageDetectorOptions.IsEmpty
            ? null
            : new Evrelin.Scale.RaspberryPi.Devices.Tcrt5000InfraredPackageDetectionSensor(
                gpioController.Value,
                packageDetectorOptions.DefaultOffValue,
                packageDetectorOptions.DataPin,
                packageDetectorOptions.ControlPin
            );

        // Disposed before the sensors, on every way out
        using GpioController? createdGpioController = gpioController.IsValueCreated ? gpioController.Value : null;

        // Check required stuff

        bool isPackageDetectionSensorEnabled = packageDetectorOptions.IsEnabled;
        // A missing key counts as 4D because the dimensioner switch then builds the laser
        // dimensioner; only DimensionerKind.Unknown, which yields no dimensioner, makes a
        // weight-only device.
        bool is4d = hardwareKey is null || hardwareKey.DimensionerKind != DimensionerKind.Unknown;

        // In both flags null means the check does not apply; a weight-only device leaves
        // isDimensionerCalibrated null, so only the weight sensor is checked.
        bool? isWeightSensorCalibrated = scaleOptions?.IsCalibrated;
        bool? isDimensionerCalibrated = is4d ? containerOptions.IsCalibrated : null;

        // Comparing with false skips null, so calibration is demanded only for a check that
        // applies and fails: true with null goes on to the demo, while true with false stops here.
        if (isWeightSensorCalibrated == false || isDimensionerCalibrated == false)
        {
            Console.WriteLine("The 4D Scale must be calibrated.");
            Console.WriteLine();

            if (ConsoleAppHelper.AskUserYesNo("Do you want to initiate the calibration process?"))
            {
                // The calibration reads container and scale settings from configuration itself
                // rather than taking containerOptions or the scale objects passed here; the
                // devices built above stay alive while it runs.
                await RealDeviceCalibration.RunAsync(machineIdProvider, deviceModelProvider, hardwareKeyDevice, laserDimensionerOptions, dewaltDimensionerOptions, jrtDimensionerOptions);
            }

            // Returns whatever the user answered, so the demo only starts in a call where both
            // checks pass.
            return;
        }

        // A container record is built only for 4D devices; weight-only devices hand the demo null.
        var containerRecord = is4d ? containerOptions.ToRecord() : null;

        // IsEmpty decides whether the detector was built and IsEnabled whether it is handed over,
        // so a built but disabled detector is created and disposed without the demo receiving it.
        Demo.Run(machineIdProvider,
            deviceModelProvider,
            hardwareKeyDevice,
            weightSensor,
            dimensioner,
            isPackageDetectionSensorEnabled
                ? packageDetectionSensor
                : null,
            containerRecord
        );
    }
}
