using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Abstract;

namespace Evrelin.Scale.Tests.Services;

public class CalibrationServiceTests
{
    private sealed class DimensionerCalibration : CalibrationServiceBase
    {
        public Task CollectAsync(IDimensioner dimensioner) => CollectReadingsOrErrorsDimensionerAsync(dimensioner, TimeSpan.FromSeconds(1));
    }

    /// <summary>A dimensioner whose port cannot be opened: starting it throws, yet it may still raise a reading later.</summary>
    private sealed class UnopenableDimensioner : IDimensioner
    {
        public event EventHandler? Started, Stopped;
        public event EventHandler<Exception?>? Interrupted, ReadingLost;
        public event EventHandler<Dimensions>? ReadingReceived;
        public event EventHandler<DimensionerStatus>? StatusReceived;
        public event EventHandler<string?>? ErrorReceived;
        public event EventHandler<DimensionerAxis>? AxisReadingReceived;
        public void Start() => throw new IOException("The port could not be opened.");
        public void Stop() { }
        public Dimensions? UseLastReading() => null;
        public void Dispose() { }
        public void RaiseReading() => ReadingReceived?.Invoke(this, new Dimensions(DimensionUnits.Centimeters, 30, 30, 30));
    }

    [Fact]
    public async Task A_dimensioner_that_fails_to_start_fails_the_collection_and_its_later_readings_reach_no_calibration()
    {
        var dimensioner = new UnopenableDimensioner();

        await Assert.ThrowsAsync<IOException>(() => new DimensionerCalibration().CollectAsync(dimensioner));

        dimensioner.RaiseReading();
    }
}
