/*
 * Runs an interactive console readout of a weight sensor, an optional dimensioner and an optional
 * package detector until the user presses Enter. Run prints a one-time header with serial, model,
 * hardware key and tare, starts any background sensors, then redraws a stats block every 50 ms by
 * calling DumpStats. DumpStats gathers the latest readings and hands them to DumpReading three
 * times: raw, metric and imperial. The iteration counter lives in Run and is passed by reference
 * so it keeps counting across redraws.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External;
using Evrelin.Scale.Services;
using Evrelin.Scale.TestApp.Common.Helpers;

namespace Evrelin.Scale.TestApp.Demos;

public static class Demo
{
    public static void Run
    (
        IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice,
        IWeightSensor scale,
        IDimensioner dimensioner,
        IPackageDetectionSensor packageDetector,
        Dimensions containerDimensions
    )
    {
        // Both reads can return null; the header below prints fallback text in place of missing
        // values.
        var hardwareKey = hardwareKeyDevice.TryReadRaw();
        var hardwareKeyInformation = hardwareKeyDevice.TryReadHardwareKey();

        Console.Clear();

        Console.WriteLine($"4D Scale Serial # {machineIdProvider.MachineCrc}");
        Console.WriteLine();

        Console.WriteLine($"Model {hardwareKeyInformation?.ModelName() ?? "Unknown model"}");
        // A present key is printed as eight uppercase hex digits.
        Console.WriteLine($"Hardware key {(hardwareKey is null ? "*not* detected" : $"{hardwareKey:X8}")}");
        Console.WriteLine();

        Console.Write("Calculating tare... ");

        // Tare is computed only when the scale implements ITareable and reports support; otherwise
        // it stays null and every readout shows "Not tareable".
        Weight? tare = scale is ITareable { DeviceSupportsTaring: true } tareable ? tareable.CalculateTare() : null;

        if (tare is not null)
        {
            Console.WriteLine($"{tare.InGrams():N4} / {tare.InOunces():N4}");
            Console.WriteLine();
        }

        // The position is saved before the container line, so each redraw on Windows starts here
        // and overwrites that line and the stats block in place.
        int cursorLeft = Console.CursorLeft;
        int cursorTop = Console.CursorTop;

        Console.Write("Using container dimensions: ");
        Console.WriteLine(containerDimensions);
        Console.WriteLine();

        using var cts = new CancellationTokenSource();
        var token = cts.Token;

        // Background sensors are started once, before the loop, so the UseLastReading calls in
        // DumpStats can return cached values.
        if (scale is IBackgroundWeightSensor backgroundScale)
            backgroundScale.Start();

        if (dimensioner is not null)
            dimensioner.Start();

        if (packageDetector is not null)
            packageDetector.Start();

        var iteration = 0;

        while (true)
        {
            // Off Windows the whole screen is cleared, which also erases the header; this is why
            // DumpStats prints the container line again.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                Console.SetCursorPosition(cursorLeft, cursorTop);
            else
                Console.Clear();

            DumpStats(ref iteration, scale, dimensioner, packageDetector, tare, containerDimensions, token);

            Console.WriteLine("Press Enter to exit...");

            // The loop polls every 50 ms; any key other than Enter is read and discarded.
            Thread.Sleep(50);

            if (Console.KeyAvailable && Console.ReadKey().Key == ConsoleKey.Enter)
                break;
        }
    }

    public static void DumpStats
    (
        ref int iteration,
        IWeightSensor? scale,
        IDimensioner? dimensioner,
        IPackageDetectionSensor? packageDetector,
        Weight? tare,
        Dimensions? containerDimensions,
        CancellationToken token
    )
    {
        // Background sensors give their cached value; any other scale is read synchronously, and a
        // null scale gives null.
        var net = scale is IBackgroundWeightSensor backgroundReader
            ? backgroundReader.UseLastReading()
            : scale?.ReadWeight();

        var gross = dimensioner?.UseLastReading();

        // The result is the container size minus the dimensioner reading; with either missing it
        // is null and shows as "No data".
        var dimensions = gross is not null && containerDimensions is not null
            ? containerDimensions - gross
            : null;

        Console.Write("Using container dimensions: ");
        Console.WriteLine(containerDimensions);
        // The pre-increment makes the first displayed iteration 1, and the caller's counter
        // advances through the ref.
        Console.WriteLine($"Iteration {++iteration}");
        Console.WriteLine();

        if (packageDetector is not null)
        {
            string text = packageDetector.UseLastReading() switch
            {
                null => "No data from package detector",
                true => "Detected package!",
                false => "Waiting for package...",
            };

            // Padding to 30 characters makes a shorter message fully overwrite a longer one drawn
            // at the same spot.
            Console.WriteLine($"{text,-30}");
            Console.WriteLine(new string('-', 30));
            Console.WriteLine();
        }

        DumpReading("Raw", tare, net, dimensions);
        DumpReading("Metric", tare?.InGrams(), net?.InGrams(), dimensions?.InCentimeters());
        DumpReading("Imperial", tare?.InOunces(), net?.InOunces(), dimensions?.InInches());
    }

    public static void DumpReading(string kind, Weight? tare, Weight? net, Dimensions? dimensions)
    {
        Console.WriteLine(kind);
        Console.WriteLine("--------------");
        Console.WriteLine(tare is null ? "           Not tareable" : $"          Tare {tare, 8:N4}");
        Console.WriteLine(net is null ? "           Net No data" : $"           Net {net, 8:N4}");
        Console.WriteLine(dimensions is null ? "Rnd Dimensions    No data" : $"Rnd Dimensions {dimensions}");
        Console.WriteLine();
    }
}
