using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evrelin.Scale.Tests.Devices;

public class TripletDimensionerManagerTests
{
    /// <summary>Serial dimensioners by port name, each reporting its axis; reading one is a failure of the test.</summary>
    private sealed class Ports(Dictionary<string, DimensionerAxis?> axes, Func<string, CancellationTokenSource, Task>? read = null) : DimensionerSerialPortProviderBase(new Unplugged(), NullLogger.Instance)
    {
        protected override IDimensionerSerialPort TryOpenDimensionerPort(string portName, bool log) => new Port(portName, axes[portName], read);
    }

    /// <summary>The serial devices listed anew: none, the dimensioners were unplugged.</summary>
    private sealed class Unplugged : ISerialDeviceEnumerationService
    {
        public Task<IEnumerable<SerialDevice>> ListSerialDevicesAsync() => Task.FromResult(Enumerable.Empty<SerialDevice>());
    }

    private sealed class Port(string portName, DimensionerAxis? axis, Func<string, CancellationTokenSource, Task>? read) : IDimensionerSerialPort
    {
        public DimensionerAxis? Axis => axis;
        public string PortName => portName;
        public bool EnableLogging => false;

        public void Connect() { }
        public void Disconnect() { }
        public void EnsurePortOpen() { }
        public void Dispose() { }
        public Task StartContinuousReadingAsync() => read is null ? throw new InvalidOperationException($"{portName} was read.") : Task.CompletedTask;
        public Task ReadAsync(Distance readingOffset, DimensionerReadingEvents events, CancellationTokenSource cancellation) => read?.Invoke(portName, cancellation) ?? StartContinuousReadingAsync();
    }

    private static Task Use(Dictionary<string, DimensionerAxis?> axes, Func<string, CancellationTokenSource, Task>? read = null)
    {
        var ports = new Ports(axes, read);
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

    [Fact]
    public async Task A_reader_that_ends_while_the_ports_cannot_be_listed_stops_the_other_readers()
    {
        // The ports are listed anew once a reader ends: b ends once all read, and the dimensioners are gone.
        var readers = new System.Collections.Concurrent.ConcurrentDictionary<string, CancellationTokenSource>();
        async Task Read(string port, CancellationTokenSource cancellation)
        {
            readers[port] = cancellation;
            await (port == "b" ? Wait.Until(() => readers.Count == 3) : Task.Delay(Timeout.Infinite, cancellation.Token));
        }

        await Assert.ThrowsAsync<DimensionerNotDetectedException>(() => Use(new() { ["a"] = DimensionerAxis.X, ["b"] = DimensionerAxis.Y, ["c"] = DimensionerAxis.Z }, Read));

        Assert.True(readers["a"].IsCancellationRequested && readers["c"].IsCancellationRequested, "the readers of a and c still run");
    }
}
