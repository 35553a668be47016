using EvnoLia.Results;

using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Enums;
using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Readers;

public abstract class HidScaleReaderBase : IHidScaleReader
{
    private const int OffsetProbes = 4;

    private readonly UsbId usbId;
    private readonly IHidStreamProvider hidStreamProvider;
    private readonly IHidScaleStreamInspector hidScaleStreamInspector;
    private Stream? stream;

    protected HidScaleReaderBase(UsbId usbId, IHidStreamProvider hidStreamProvider, IHidScaleStreamInspector hidScaleStreamInspector)
    {
        this.usbId = usbId;
        this.hidStreamProvider = hidStreamProvider;
        this.hidScaleStreamInspector = hidScaleStreamInspector;
    }

    public event Action<Weight, HidScaleStatus>? ReadingReceived;

    protected virtual byte ReportId => 0x03;

    protected virtual int ReportLength => 6;

    public Result Initialize()
    {
        stream?.Dispose();
        stream = null;

        var streamResult = hidStreamProvider.TryOpenStream(usbId);

        if (!streamResult.IsSuccessful)
        {
            return streamResult;
        }

        stream = streamResult.Data;
        return ResultFactory.Success();
    }

    public async Task ReadAsync(CancellationToken cancellationToken)
    {
        var openStream = stream ?? throw new InvalidOperationException($"{GetType().Name} for {usbId} is not initialized.");

        using var cancellation = cancellationToken.Register(openStream.Dispose);

        try
        {
            using var reader = new BinaryReader(openStream, System.Text.Encoding.UTF8, leaveOpen: true);

            var offsetResult = hidScaleStreamInspector.DetermineOffsetInScaleOutputStream(reader, ReportLength, OffsetProbes, ReportId);

            if (!offsetResult.IsSuccessful)
            {
                return;
            }

            var report = new byte[ReportLength];

            if (offsetResult.Data > 0
                && await openStream.ReadAtLeastAsync(report.AsMemory(0, offsetResult.Data), offsetResult.Data, throwOnEndOfStream: false, cancellationToken) < offsetResult.Data)
            {
                return;
            }

            while (!cancellationToken.IsCancellationRequested
                && await openStream.ReadAtLeastAsync(report, report.Length, throwOnEndOfStream: false, cancellationToken) == report.Length)
            {
                var (weight, status) = ParseReport(report);
                ReadingReceived?.Invoke(weight, status);
            }
        }
        catch (Exception exception) when (exception is IOException or ObjectDisposedException or OperationCanceledException or TimeoutException)
        {
        }
    }

    public void Dispose()
    {
        stream?.Dispose();
        stream = null;
    }

    private (Weight Weight, HidScaleStatus Status) ParseReport(byte[] report)
    {
        if (report[0] != ReportId)
        {
            return (Weight.Zero, HidScaleStatus.NoData);
        }

        var status = report[1] switch
        {
            1 => HidScaleStatus.NotReady,
            2 => HidScaleStatus.UnderMinimalWeight,
            3 => HidScaleStatus.UnknownWeighingError,
            4 => HidScaleStatus.OverWeight,
            5 => HidScaleStatus.NegativeWeigh,
            6 => HidScaleStatus.OverCapacity,
            7 => HidScaleStatus.CanNotZero,
            8 => HidScaleStatus.CanNotTare,
            _ => HidScaleStatus.NoData,
        };

        var raw = report[4] | report[5] << 8;
        var magnitude = status == HidScaleStatus.NegativeWeigh && (short)raw < 0 ? -(short)raw : raw;
        var signedRaw = status == HidScaleStatus.NegativeWeigh ? -magnitude : magnitude;
        var exponent = (sbyte)report[3];
        var value = exponent < 0 ? signedRaw / Math.Pow(10, -exponent) : signedRaw * Math.Pow(10, exponent);

        Weight? weight = report[2] switch
        {
            1 => WeightFactory.Grams(value / 1000),
            2 => WeightFactory.Grams(value),
            3 => WeightFactory.Kilograms(value),
            8 => WeightFactory.Kilograms(value * 1000),
            11 => WeightFactory.Ounces(value),
            12 => WeightFactory.Pounds(value),
            _ => null,
        };

        if (weight is null && status is not (HidScaleStatus.NotReady or HidScaleStatus.OverCapacity or HidScaleStatus.CanNotZero or HidScaleStatus.CanNotTare))
        {
            return (Weight.Zero, HidScaleStatus.NoData);
        }

        return (weight ?? Weight.Zero, status);
    }
}
