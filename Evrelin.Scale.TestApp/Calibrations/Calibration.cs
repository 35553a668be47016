/*
 * Prints the machine serial, model and raw hardware key, then waits for the user to confirm the
 * plate is empty. It then runs a calibration service and echoes the service's step and error
 * events to the console. Both handlers are local functions that close over lastStep and lastError.
 * They are attached just before the service runs and detached in a finally block. The closing Done
 * or failure line depends only on whether any error event arrived.
 */
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Contracts;
using Evrelin.Scale.TestApp.Common.Helpers;

namespace Evrelin.Scale.TestApp.Calibrations;

public static class Calibration
{
    public static async Task RunAsync(IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice,
        IDeviceCalibrationService calibrationService)
    {
        long? hardwareKeyRaw = hardwareKeyDevice.TryReadRaw();
        var hardwareKey = hardwareKeyDevice.TryReadHardwareKey();

        Console.Clear();
        Console.WriteLine($"4D Scale Serial # {machineIdProvider.MachineCrc}");
        Console.WriteLine();
        Console.WriteLine("Model " + (hardwareKey?.ModelName() ?? "Unknown model"));
        // X8 prints the raw key as at least eight uppercase hex digits, so a raw value of 0x1A2B
        // shows as 00001A2B.
        Console.WriteLine($"Hardware key {(hardwareKeyRaw is null ? "*not* detected" : $"{hardwareKeyRaw:X8}")}");
        Console.WriteLine();
        Console.WriteLine("Please make sure the 4D Scale plate is empty.");
        Console.WriteLine();
        ConsoleAppHelper.PromptUserToPressEnter("Press Enter to continue...");

        string? lastStep = null;
        string? lastError = null;

        void OnStepChanged_ConsoleAppHint(object? sender, string step)
        {
            // A step repeated back to back is printed once, but a step is printed again if a
            // different step came between.
            if (lastStep != step)
            {
                lastStep = step;
                Console.WriteLine(step);
            }
        }

        void OnErrorEncountered_ConsoleAppHint(object? sender, string error)
        {
            lastError = error;
            Console.WriteLine(" [!] " + error);
        }

        calibrationService.StepChanged += OnStepChanged_ConsoleAppHint;
        calibrationService.ErrorEncountered += OnErrorEncountered_ConsoleAppHint;

        try
        {
            await calibrationService.PerformCalibrationAsync();

            Console.WriteLine();
            // lastError is never reset, so one error event anywhere in the run reports failure
            // even if later steps finished.
            Console.WriteLine(lastError is null ? "Done!" : "Detected failure!");
            Console.WriteLine();
        }
        finally
        {
            calibrationService.StepChanged -= OnStepChanged_ConsoleAppHint;
            calibrationService.ErrorEncountered -= OnErrorEncountered_ConsoleAppHint;
        }
    }
}
