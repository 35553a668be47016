using Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;
using static Evrelin.Scale.External.Dimensioner.Jrt.Core.Constants.Requests;

namespace Evrelin.Scale.Tests.Devices;

public class JrtReaderTests
{
    private const ushort ResultReg = (ushort)JrtHardwareRegister.ResultReg;
    private const ushort StatusReg = (ushort)JrtHardwareRegister.StatusReg;
    private const ushort VoltageReg = (ushort)JrtHardwareRegister.VoltageReg;

    /// <summary>A response frame: header, read/write address, register, payload count and payload big-endian, then the low byte of the sum after the header.</summary>
    private static byte[] Frame(byte rwAddress, ushort register, params ushort[] payload)
    {
        byte[] body = [rwAddress, (byte)(register >> 8), (byte)register, (byte)(payload.Length >> 8), (byte)payload.Length,
            .. payload.SelectMany(word => new[] { (byte)(word >> 8), (byte)word })];

        return [(byte)JrtHeaderType.CommandFrame, .. body, (byte)body.Sum(b => b)];
    }

    private static List<object> Read(byte[] request, params byte[][] frames)
    {
        var received = new List<object>();
        new JrtReader().ReadToEnd(request, new MemoryStream(frames.SelectMany(frame => frame).ToArray()),
            new JrtRegisterEvents(received.Add, received.Add, received.Add, received.Add, received.Add, received.Add));
        return received;
    }

    [Fact]
    public void Responses_give_measurements_in_millimetres_statuses_and_voltages()
    {
        var continuous = Read(ContinuousReadingRequest, Frame(0x00, ResultReg, 0x0001, 0x1170, 0x0021), Frame(0x00, StatusReg, (ushort)JrtStatusCode.OutOfRange));
        var voltage = Read([0xAA, 0x80, 0x00, (byte)VoltageReg, 0x86], Frame(0x80, VoltageReg, 0x3281));

        Assert.Equal([new JrtMeasurementResponse(70_000, 0x21), new JrtStatusResponse(JrtStatusCode.OutOfRange)], continuous);
        Assert.Equal(3.281, Assert.IsType<JrtVoltageResponse>(Assert.Single(voltage)).ReadingInVolts, 9);
    }

    [Fact]
    public void Bad_frames_are_reported_and_the_frames_after_them_still_read()
    {
        var badChecksum = Frame(0x00, ResultReg, 0x0000, 0x0100, 0x0010);
        badChecksum[^1]++;

        var received = Read(ContinuousReadingRequest,
            badChecksum,
            Frame(0x01, ResultReg, 0x0000, 0x0100, 0x0010), // another module's address
            Frame(0x00, 0x0099, 0x0001), // no such register
            Frame(0x00, VoltageReg, 0x3281), // not the register asked for
            Frame(0x00, ResultReg, 0x0000, 0x0100, 0x0010));

        Assert.Collection(received,
            error => Assert.IsType<JrtChecksumMismatchException>(error),
            error => Assert.IsType<JrtUnrecognisedAddressException>(error),
            error => Assert.IsType<JrtInvalidResponseRegisterException>(error),
            error => Assert.IsType<JrtRegisterMismatchException>(error),
            reading => Assert.Equal(new JrtMeasurementResponse(256, 16), reading));
    }
}
