/*
 * Builds mock devices matched to the kinds named by the hardware key, then either prompts for mock
 * calibration or runs the shared console demo. The weight-sensor kind decides which calibration
 * options apply, and the dimensioner kind decides whether a dimensioner exists at all. The demo
 * starts only when nothing reports being uncalibrated. All devices are disposed when the method
 * returns.
 */
using System;
using System.Threading.Tasks;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External;
using Evrelin.Scale.Extensions;
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Services;
using Evrelin.Scale.TestApp.Calibrations;
using Evrelin.Scale.TestApp.Common.Helpers;

namespace Evrelin.Scale.TestApp.Demos;

public static class MockDeviceDemo
{
    public static async Task RunAsync
    (
        IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice,
        ContainerOptions containerOptions,
        UsbScaleV2Options usbScaleV2Options,
        UartScaleV2Options uartScaleV2Options
    )
    {
        // A null key is valid here and selects the defaults in each switch below.
        var hardwareKey = hardwareKeyDevice.TryReadHardwareKey();

        // Only Usb and Uart kinds have calibration options, while every known kind, even no key,
        // gets a mock scale. An unrecognised kind throws before any device is created.
        CommonScaleOptionsBase? calibrationOptions = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.None => null,
            WeightSensorKind.Kern or WeightSensorKind.Ads => null,
            WeightSensorKind.Usb => usbScaleV2Options,
            WeightSensorKind.Uart => uartScaleV2Options,
            _ => throw WeightSensorKindExtensions.DetectedUnknownKindException(hardwareKey?.WeightSensorKind)
        };

        using IWeightSensor scale = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.None => new MockWeightSensor(),
            WeightSensorKind.Kern or WeightSensorKind.Ads => new MockWeightSensor(),
            WeightSensorKind.Usb => new MockWeightSensor(),
            WeightSensorKind.Uart => new MockWeightSensor(),
            _ => throw WeightSensorKindExtensions.DetectedUnknownKindException(hardwareKey?.WeightSensorKind)
        };

        using IDimensioner? dimensioner = hardwareKey is not { DimensionerKind: DimensionerKind.Unknown }
            ? hardwareKey?.DimensionerKind switch
            {
                null => new MockDimensioner(),
                DimensionerKind.EXTERNAL_JRT => new MockDimensioner(),
                DimensionerKind.EXTERNAL_DeWalt => new MockDimensioner(),
                DimensionerKind.LaserVL53L1X => new MockDimensioner(),
                DimensionerKind.UltrasonicHCSR04 => new MockDimensioner(),
                _ => throw DimensionerKindExtensions.DetectedUnknownKindException(hardwareKey?.DimensionerKind)
            }
            : null;

        using IPackageDetectionSensor? packageDetector = new MockPackageDetectionSensor();

        // Each flag is null when there is nothing to check, for example with no calibration
        // options, or with no dimensioner because the key names the Unknown dimensioner kind; a
        // missing key still yields a mock dimensioner.
        bool? deviceIsCalibrated = calibrationOptions?.IsCalibrated,
            dimensionerIsCalibrated = dimensioner is not null ? containerOptions.IsCalibrated : null;

        // Only an explicit false triggers the prompt, so null counts as nothing to calibrate.
        if (deviceIsCalibrated is false || dimensionerIsCalibrated is false)
        {
            Console.WriteLine("The *mock* 4D Scale must be calibrated.");
            Console.WriteLine();

            // If the user declines, the method returns without running the demo.
            if (ConsoleAppHelper.AskUserYesNo("Do you want to initiate the calibration process?"))
                await MockDeviceCalibration.RunAsync(machineIdProvider, deviceModelProvider, hardwareKeyDevice);
        }
        else
        {
            // No dimensioner means no container dimensions, so the demo shows "No data" for
            // dimensions.
            var containerDimensions = dimensionerIsCalibrated is null ? null : containerOptions.ToRecord();

            // The null-forgiving operator only silences the compiler; Run checks the dimensioner
            // for null before starting it.
            Demo.Run
            (
                machineIdProvider,
                deviceModelProvider,
                hardwareKeyDevice,
                scale,
                dimensioner!,
                packageDetector,
                containerDimensions
            );
        }
    }
}
