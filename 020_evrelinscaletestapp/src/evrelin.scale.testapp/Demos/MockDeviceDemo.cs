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
        var hardwareKey = hardwareKeyDevice.TryReadHardwareKey();

        CommonScaleOptionsBase? calibrationOptions = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.None => null,
            WeightSensorKind.Dispatch => null,
            WeightSensorKind.UsbV2 => usbScaleV2Options,
            WeightSensorKind.UartV2 => uartScaleV2Options,
            _ => throw WeightSensorKindExtensions.DetectedUnknownKindException(hardwareKey?.WeightSensorKind)
        };

        using IWeightSensor scale = hardwareKey?.WeightSensorKind switch
        {
            null or WeightSensorKind.None => new MockWeightSensor(),
            WeightSensorKind.Dispatch => new MockWeightSensor(),
            WeightSensorKind.UsbV2 => new MockWeightSensor(),
            WeightSensorKind.UartV2 => new MockWeightSensor(),
            _ => throw WeightSensorKindExtensions.DetectedUnknownKindException(hardwareKey?.WeightSensorKind)
        };

        using IDimensioner? dimensioner = hardwareKey is not { DimensionerKind: DimensionerKind.None }
            ? hardwareKey?.DimensionerKind switch
            {
                null => new MockDimensioner(),
                DimensionerKind.Jrt => new MockDimensioner(),
                DimensionerKind.Dewalt => new MockDimensioner(),
                DimensionerKind.Old => new MockDimensioner(),
                DimensionerKind.Hypersonic => new MockDimensioner(),
                _ => throw DimensionerKindExtensions.DetectedUnknownKindException(hardwareKey?.DimensionerKind)
            }
            : null;

        using IPackageDetectionSensor? packageDetector = new MockPackageDetectionSensor();

        bool? deviceIsCalibrated = calibrationOptions?.IsCalibrated,
            dimensionerIsCalibrated = dimensioner is not null ? containerOptions.IsCalibrated : null;

        if (deviceIsCalibrated is false || dimensionerIsCalibrated is false)
        {
            Console.WriteLine("The *mock* 4D Scale must be calibrated.");
            Console.WriteLine();

            if (ConsoleAppHelper.AskUserYesNo("Do you want to initiate the calibration process?"))
                await MockDeviceCalibration.RunAsync(machineIdProvider, deviceModelProvider, hardwareKeyDevice);
        }
        else
        {
            var containerDimensions = dimensionerIsCalibrated is null ? null : containerOptions.ToRecord();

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
