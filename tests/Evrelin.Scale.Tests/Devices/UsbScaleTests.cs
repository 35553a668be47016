using System.Collections.Concurrent;
using EvnoLia.Results;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Enums;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.CrossPlatform.Devices;
using Evrelin.Scale.External.LibUsb.Contracts;
using Evrelin.Scale.External.Readers;
using Evrelin.Scale.External.Services;
using HidSharp;
using static Evrelin.Scale.Core.Factories.WeightFactory;

namespace Evrelin.Scale.Tests.Devices;

public class UsbScaleTests
{
    private static readonly NamedUsbDevice Dymo = new(new UsbDevice(new UsbId(0x0922, 0x8003), "DYMO"), "M25 25 lb Digital Postal Scale");

    /// <summary>The Dymo on USB: every open of its stream gives the same reports anew.</summary>
    private sealed class Usb(byte[] bytes) : IHidSharpHidEnumeratorService, IHidStreamProvider
    {
        public event HidDevicesChangedDelegate? HidDevicesChanged;

        public Result<Stream> TryOpenStream(UsbId usbId) => ResultFactory.Success<Stream>(new MemoryStream(bytes));

        public void Replug() => HidDevicesChanged?.Invoke([Dymo]);

        public Result<IEnumerable<NamedUsbDevice>> TryListUsbDevices() => ResultFactory.Success<IEnumerable<NamedUsbDevice>>([Dymo]);
        public Result<IEnumerable<HidDevice>> TryListRawUsbDevices() => throw new NotSupportedException();
        public Result<HidDevice> FindRawUsbDevice(UsbId usbId) => throw new NotSupportedException();
    }

    /// <summary>A HID point-of-sale scale report: id 3, status (4 stable, 5 under zero, 6 over the limit), unit (2 g, 3 kg, 12 lb), exponent, data little-endian.</summary>
    private static byte[] Report(byte status, byte unit, sbyte exponent, short data) => [0x03, status, unit, (byte)exponent, (byte)data, (byte)(data >> 8)];

    /// <summary>The reader spends the first four reports on finding where reports start.</summary>
    private static byte[] AfterProbe(params byte[][] reports) => [.. Enumerable.Repeat(Report(4, 3, -2, 125), 4).Concat(reports).SelectMany(report => report)];

    private static async Task<List<(Weight, HidScaleStatus)>> ReadAll(byte[] bytes)
    {
        using var reader = new GenericScaleReader(Dymo.Device.UsbId, new Usb(bytes), new HidScaleStreamInspector());
        var readings = new List<(Weight, HidScaleStatus)>();
        reader.ReadingReceived += (weight, status) => readings.Add((weight, status));

        Assert.True(reader.Initialize().IsSuccessful);
        await reader.ReadAsync(CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(5));
        return readings;
    }

    private static ExternalWeightSensor Sensor(Usb usb, SupportedHidScale[] supported, Weight? rawBaseWeight, HardwareKeyDeviceVersion version) =>
        new(usb, usb, new HidScaleStreamInspector(), supported, TimeSpan.FromMilliseconds(10), rawBaseWeight, version);

    [Fact]
    public async Task The_reader_turns_hid_reports_into_weights_with_their_unit_exponent_and_status()
    {
        var readings = await ReadAll(AfterProbe(Report(4, 3, -2, 125), Report(4, 2, 0, 500), Report(5, 12, -1, 25), Report(6, 3, 0, 0)));

        Assert.Equal([(Kilograms(1.25), HidScaleStatus.OverWeight), (Grams(500), HidScaleStatus.OverWeight),
            (Pounds(-2.5), HidScaleStatus.NegativeWeigh), (Kilograms(0), HidScaleStatus.OverCapacity)], readings);
    }

    [Fact]
    public async Task A_stream_that_starts_inside_a_report_is_read_from_the_next_whole_report()
    {
        var kilograms = Report(4, 3, -2, 125);

        var readings = await ReadAll([.. kilograms[2..], .. Enumerable.Repeat(kilograms, 6).SelectMany(report => report)]);

        Assert.Equal([(Kilograms(1.25), HidScaleStatus.OverWeight), (Kilograms(1.25), HidScaleStatus.OverWeight)], readings);
    }

    [Fact]
    public async Task The_usb_weight_sensor_reads_its_scale_less_the_base_weight_and_tares_from_the_latest_reading_except_on_micro_models()
    {
        var usb = new Usb(AfterProbe(Report(4, 3, -2, 100), Report(4, 3, -2, 125)));
        using var sensor = Sensor(usb, [new("Dymo M25", Dymo.Device.UsbId, SupportedScaleReader.Dymo)], Kilograms(0.25), HardwareKeyDeviceVersion.RegularV2);
        using var micro = Sensor(usb, [], null, HardwareKeyDeviceVersion.ExternalV1);
        var readings = new ConcurrentQueue<Weight>();
        var started = false;
        sensor.ReadingReceived += (_, weight) => readings.Enqueue(weight);
        sensor.Started += (_, _) => started = true;

        sensor.Start();
        await Wait.Until(() => readings.Count == 2);
        var tare = sensor.CalculateTare();
        usb.Replug();
        await Wait.Until(() => readings.Count == 4);

        Assert.Equal([Kilograms(0.75), Kilograms(1), Kilograms(0.75), Kilograms(1)], readings);
        Assert.Equal(new ComponentMeta("USB Scale", "Dymo M25"), sensor.Meta);
        Assert.Equal(Kilograms(1), tare);
        Assert.Equal(Kilograms(0), sensor.UseLastReading());
        Assert.False(micro.DeviceSupportsTaring);
        Assert.Equal(Weight.Zero, micro.CalculateTare());
        Assert.Null(micro.Tare);
        Assert.True(started, "The sensor never raised Started, so the screen never shows the scale running.");
    }

    [Fact]
    public async Task The_usb_weight_sensor_stopped_before_its_throttled_start_reads_nothing()
    {
        var usb = new Usb(AfterProbe(Report(4, 3, -2, 100)));
        using var sensor = Sensor(usb, [new("Dymo M25", Dymo.Device.UsbId, SupportedScaleReader.Dymo)], null, HardwareKeyDeviceVersion.RegularV2);
        var readings = 0;
        sensor.ReadingReceived += (_, _) => readings++;

        sensor.Start();
        sensor.Stop();
        await Task.Delay(300);

        Assert.Equal(0, readings);
        Assert.Null(sensor.Meta);
    }
}
