using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evrelin.Scale.Tests.Devices;

public class TripletDimensionerManagerTests
{
    /// <summary>Serial dimensioners by port name, each reporting its axis; reading one is a failure of the test.</summary>
    private sealed class Ports(Dictionary<string, DimensionerAxis?> axes) : DimensionerSerialPortProviderBase(null!, NullLogger.Instance)
    {
        protected override IDimensionerSerialPort TryOpenDimensionerPort(string portName, bool log) => new Port(portName, axes[portName]);
    }

    private sealed class Port(string portName, DimensionerAxis? axis) : IDimensionerSerialPort
    {
        public DimensionerAxis? Axis => axis;
        public string PortName => portName;
        public bool EnableLogging => false;

        public void Connect() { }
        public void Disconnect() { }
        public void EnsurePortOpen() { }
        public void Dispose() { }
        public Task StartContinuousReadingAsync() => throw new InvalidOperationException($"{portName} was read.");
        public Task ReadAsync(Distance readingOffset, DimensionerReadingEvents events, CancellationTokenSource cancellation) => StartContinuousReadingAsync();
    }

    private static Task Use(Dictionary<string, DimensionerAxis?> axes)
    {
        var ports = new Ports(axes);
        var manager = new TripletDimensionerManager(ports, new DimensionerManager(ports, NullLogger.Instance), NullLogger.Instance);
        return manager.UseSerialDevicesAsync("a", "b", "c", new((_, _) => { }, (_, _) => { }, (_, _) => { }), Distance.Empty, false, default);
    }

    [Fact]
    public async Task Ports_must_report_every_axis_exactly_once_before_any_is_read()
    {
        var tooMany = await Assert.ThrowsAsync<Exception>(() => Use(new() { ["a"] = DimensionerAxis.X, ["b"] = DimensionerAxis.X, ["c"] = DimensionerAxis.Z }));
        var missing = await Assert.ThrowsAsync<Exception>(() => Use(new() { ["a"] = DimensionerAxis.X, ["b"] = DimensionerAxis.Y, ["c"] = null }));

        Assert.Equal("Too many X axis detected. Found axes: X, X, Z", tooMany.Message);
        Assert.StartsWith("No Z axis detected.", missing.Message);
    }
}
