using System.Globalization;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Devices;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Extensions;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;

namespace Evrelin.Scale.Tests.Devices;

public class DewaltTests
{
    /// <summary>Hands the adapter's reading events to the test, as the serial ports would use them.</summary>
    private sealed class Triplet : ITripletDimensionerManager
    {
        public readonly TaskCompletionSource<(DimensionerReadingEvents, Distance)> Used = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task UseSerialDevicesAsync(string? a, string? b, string? c, DimensionerReadingEvents events, Distance offset, bool log, CancellationToken token) =>
            throw new NotSupportedException();

        public Task UseAutoDetectedSerialDevicesAsync(DimensionerReadingEvents events, Distance offset, bool log, CancellationToken token)
        {
            Used.SetResult((events, offset));
            return Task.Delay(Timeout.Infinite, token);
        }
    }

    private static DewaltReadingResult? Parse(string line) => DewaltReadingResult.TryParse(line, CultureInfo.InvariantCulture, out var result) ? result : null;

    [Fact]
    public void Lines_parse_to_tenths_of_centimetres_or_a_device_error_and_nothing_else()
    {
        var reading = Parse("<g41g3785>\r");
        var error = Parse("<0E204>");

        Assert.Equal(DistanceFactory.Centimeters(378.5), reading?.Reading?.ToDistance());
        Assert.Equal(204, error?.Error?.ToException().ErrorCode);
        Assert.Null(reading?.Error);
        Assert.Null(error?.Reading);
        Assert.Null(Parse("garbage"));
        Assert.Null(Parse("<g51g3785>"));
    }

    [Fact]
    public async Task The_adapter_gives_dimensions_of_all_three_axes_less_the_calibration_offset_and_cancels_only_a_lost_port()
    {
        var triplet = new Triplet();
        using var adapter = new DewaltTripletDimensionerAdapter(triplet, DistanceFactory.Centimeters(0.5), new Dimensions(DimensionUnits.Inches, 1, 0, 2));
        var readings = new List<Dimensions>();
        var errors = new List<string>();
        adapter.ReadingReceived += (_, dimensions) => readings.Add(dimensions);
        adapter.ErrorReceived += (_, error) => errors.Add(error);
        using CancellationTokenSource lostPort = new(), sleepingPort = new();

        adapter.Start();
        var (events, readingOffset) = await triplet.Used.Task.WaitAsync(TimeSpan.FromSeconds(5));
        events.ReadingReceived(DimensionerAxis.X, DistanceFactory.Centimeters(40));
        events.ReadingReceived(DimensionerAxis.Y, DistanceFactory.Centimeters(30));
        events.ReadingReceived(null, DistanceFactory.Centimeters(99));
        Assert.Empty(readings);
        events.ReadingReceived(DimensionerAxis.Z, DistanceFactory.Centimeters(20));
        events.ErrorReceived(new DewaltLostException("X lost"), lostPort);
        events.ErrorReceived(new DewaltFellAsleepException("Y asleep"), sleepingPort);

        var reading = Assert.Single(readings);
        Assert.Equal(DistanceFactory.Centimeters(0.5), readingOffset);
        Assert.Equal((DimensionUnits.Centimeters, 37.46, 30, 14.92), (reading.Unit, Math.Round(reading.X, 9), reading.Y, Math.Round(reading.Z, 9)));
        Assert.Equal((true, false), (lostPort.IsCancellationRequested, sleepingPort.IsCancellationRequested));
        Assert.Equal(["X lost", "Y asleep"], errors);
    }
}
