using System.Globalization;
using System.Runtime.InteropServices;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.External.CrossPlatform.Devices;
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.External.Pennsylvania.Enums;
using Evrelin.Scale.External.Pennsylvania.Exceptions;
using Evrelin.Scale.External.Pennsylvania.Extensions;
using Evrelin.Scale.External.Pennsylvania.Implementations;
using Evrelin.Scale.External.Pennsylvania.Records;
using static Evrelin.Scale.External.Pennsylvania.Constants;

namespace Evrelin.Scale.Tests.Devices;

public class PennsylvaniaTests
{
    [DllImport("libc")] private static extern int posix_openpt(int flags);
    [DllImport("libc")] private static extern int grantpt(int fd);
    [DllImport("libc")] private static extern int unlockpt(int fd);
    [DllImport("libc")] private static extern IntPtr ptsname(int fd);
    [DllImport("libc")] private static extern int poll(ref PollFd fds, uint count, int timeout);
    [DllImport("libc")] private static extern nint read(int fd, byte[] buffer, nint count);
    [DllImport("libc")] private static extern int close(int fd);

    private struct PollFd { public int Fd; public short Events; public short ReturnedEvents; }

    private const short PollHangUp = 0x10;

    private static PennsylvaniaReadingResult? Parse(string line) =>
        PennsylvaniaReadingResult.TryParse(line, CultureInfo.InvariantCulture, out var result) ? result : null;

    [Fact]
    public void Packets_parse_to_weights_in_their_unit_or_scale_errors_and_nothing_else()
    {
        var error = Assert.IsType<PennsylvaniaErrorException>(Parse("\u0007? ERR 43 CORRUPT PACKET")?.Error.ToException());

        Assert.Equal(WeightFactory.Kilograms(12.34), Parse("NET    12.34 kg")?.Reading.ToWeight());
        Assert.Equal(WeightFactory.Pounds(-1.5), Parse("GROSS -1.5 lb")?.Reading.ToWeight());
        Assert.Equal((PennsylvaniaScaleErrors.CorruptPacket, "CORRUPT PACKET"), ((PennsylvaniaScaleErrors)error.ErrorCode, error.Message));
        Assert.Null(Parse(Responses.ReadyForCommand));
        Assert.Null(Parse("NET 12.34 oz"));
    }

    [Fact]
    public async Task A_serial_port_that_does_not_answer_the_probe_is_not_listed_and_is_closed()
    {
        // A pseudo-terminal stands for a serial device that stays silent: its master side hangs up once the port is closed.
        var master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
        Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0, "no pseudo-terminal");
        try
        {
            var portName = Marshal.PtrToStringAnsi(ptsname(master))!;

            var watch = System.Diagnostics.Stopwatch.StartNew();
            var scales = await new PennsylvaniaScaleSerialPortProvider().ListSupportedDevicesAsync([portName], CancellationToken.None);

            Assert.Empty(scales);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(3), "the probe waited out the port's read timeout, not its own second");
            var probe = new byte[16];
            Assert.Equal("SVN\r\n", System.Text.Encoding.ASCII.GetString(probe, 0, (int)read(master, probe, probe.Length)));
            var hangUp = new PollFd { Fd = master, Events = PollHangUp };
            Assert.True(poll(ref hangUp, 1, 0) == 1 && (hangUp.ReturnedEvents & PollHangUp) != 0, "the port was left open");
        }
        finally
        {
            close(master);
        }
    }

    private sealed class NoUsbEvents : IUsbEnumeratorService
    {
        public event EventHandler<EventArgs>? UsbDevicesChanged { add { } remove { } }
        public void Dispose() { }
    }

    /// <summary>Counts the probes of the serial ports; none holds a scale.</summary>
    private sealed class CountedProbes : IPennsylvaniaScaleSerialPortProvider
    {
        public int Count;

        public Task<IEnumerable<IPennsylvaniaScaleSerialPort>> ListSupportedDevicesAsync(IEnumerable<string> portNames, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref Count);
            return Task.FromResult(Enumerable.Empty<IPennsylvaniaScaleSerialPort>());
        }
    }

    [Fact]
    public async Task The_uart_sensor_stopped_before_its_throttled_start_probes_no_port()
    {
        var probes = new CountedProbes();
        using var sensor = new ExternalUartWeightSensor(new NoUsbEvents(), probes, TimeSpan.FromMilliseconds(10));

        sensor.Start();
        sensor.Stop();
        await Task.Delay(300);

        Assert.Equal(0, probes.Count);
    }
}
