using System.Collections.Concurrent;
using System.Device.Gpio;
using Evrelin.Scale.Enums;
using Evrelin.Scale.RaspberryPi.Devices;

namespace Evrelin.Scale.Tests.Devices;

public class GpioKeyAndDetectorTests
{
    private const int Clock = 17;
    private const int Data = 27;
    private const int Load = 22;
    private const int Control = 23;

    /// <summary>
    /// The key board: a 48-bit shift register (74HC165 chain) loaded while the load pin is low, its top bit on the data pin;
    /// each rising clock edge shifts in a 1. Without the board the data pin is pulled high.
    /// </summary>
    private sealed class KeyBoard(long? key) : SimulatedChip
    {
        private long register;

        protected override PinValue ReadPin(int pin) => key is null || (register >> 47 & 1) == 1 ? PinValue.High : PinValue.Low;

        protected override void WritePin(int pin, PinValue value)
        {
            if (pin == Load && value == PinValue.Low)
                register = key ?? 0;
            else if (pin == Clock && value == PinValue.High)
                register = (register << 1 | 1) & 0xFFFF_FFFF_FFFF;
        }
    }

    /// <summary>A TCRT5000: while powered, a package reflects its light and pulls the data pin low.</summary>
    private sealed class InfraredSensor : SimulatedChip
    {
        private volatile bool powered;

        public volatile bool Package;

        protected override PinValue ReadPin(int pin) => powered && Package ? PinValue.Low : PinValue.High;

        protected override void WritePin(int pin, PinValue value)
        {
            if (pin == Control)
                powered = value == PinValue.High;
        }
    }

    [Fact]
    public void The_48_bit_key_is_shifted_in_from_its_board_and_parsed()
    {
        using var device = new HardwareKey48BitsDevice(new GpioController(new KeyBoard(0x4D12E0DB2069)), Clock, Data, Load);

        var key = device.ReadHardwareKey();

        Assert.Equal(0x4D12E0DB2069, key?.Raw);
        Assert.Equal((HardwareKeyDeviceVersion.RegularV2, DimensionerKind.EXTERNAL_DeWalt), (key?.DeviceVersion, key?.DimensionerKind));
    }

    [Fact]
    public void Without_the_key_board_the_pulled_up_data_pin_reads_as_no_key()
    {
        using var device = new HardwareKey48BitsDevice(new GpioController(new KeyBoard(null)), Clock, Data, Load);

        Assert.Null(device.TryReadRaw());
        Assert.Null(device.TryReadHardwareKey());
        Assert.Null(device.ReadHardwareKey());
    }

    [Fact]
    public async Task The_package_detector_powers_its_sensor_and_reports_whether_a_package_reflects_it()
    {
        var sensor = new InfraredSensor { Package = true };
        using var detector = new Tcrt5000InfraredPackageDetectionSensor(new GpioController(sensor), PinValue.Low, Data, Control);
        var readings = new ConcurrentQueue<bool?>();
        detector.ReadingReceived += (_, reading) => readings.Enqueue(reading);

        detector.Start();
        await Wait.Until(() => readings.Contains(true));
        sensor.Package = false;
        await Wait.Until(() => readings.LastOrDefault() == false);
        detector.Stop();
    }
}
