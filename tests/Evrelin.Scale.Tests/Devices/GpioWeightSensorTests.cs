using System.Device.Gpio;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.RaspberryPi.Devices;
using Evrelin.Scale.RaspberryPi.Enums;
using static Evrelin.Scale.Core.Factories.WeightFactory;

namespace Evrelin.Scale.Tests.Devices;

public class GpioWeightSensorTests
{
    private const int Clock = 5;
    private const int Data = 6;

    /// <summary>
    /// A load-cell converter (ADS1230, or the HX711-like Kern board): data low means a conversion is ready, then each clock
    /// pulse shifts out its next bit, most significant first; pulses past the last bit end it. Conversions take the values in turn.
    /// </summary>
    private sealed class Converter(int bits, params int[] values) : SimulatedChip
    {
        private int conversion;
        private bool bitRead;

        public int Pulses { get; private set; }

        protected override PinValue ReadPin(int pin)
        {
            if (Pulses > bits)
                (Pulses, conversion) = (0, conversion + 1);

            if (Pulses == 0)
                return PinValue.Low;

            Assert.False(bitRead, "The data pin was read twice without a clock pulse.");
            bitRead = true;
            return (values[conversion % values.Length] >> (bits - Pulses) & 1) == 1 ? PinValue.High : PinValue.Low;
        }

        protected override void WritePin(int pin, PinValue value)
        {
            if (pin == Clock && value == PinValue.High)
                (Pulses, bitRead) = (Pulses + 1, false);
        }
    }

    private static KernEoe100k2bWeightSensor Kern(Converter chip, Gain gain, int rawBaseWeight) =>
        new(new GpioController(chip), Clock, Data, gain, 0.001, rawBaseWeight, 0.9, 1, false);

    [Fact]
    public async Task Ads1230_reads_20_bits_in_twos_complement_and_weighs_the_reading_above_its_base_less_the_tare_once_one_is_taken()
    {
        // A raw reading below zero; the tare and one more reading that taring drops; then the load. The weight loses its single grams.
        var chip = new Converter(20, 0xA5A5A, 110_000, 110_000, 300_456);
        using var sensor = new Ads1230WeightSensor(new GpioController(chip), Clock, Data, Gain.Times64, 0.01, 100_000, 0.9, 1, true);
        var reading = new TaskCompletionSource<Weight>();
        sensor.ReadingReceived += (_, weight) => reading.TrySetResult(weight);

        Assert.Equal(0xA5A5A - 0x100000, sensor.ReadRaw());
        Assert.Equal(21, chip.Pulses);
        Assert.Equal(Weight.Zero, sensor.ReadWeight(1));
        Assert.Equal(Grams(100), sensor.CalculateTare(1));
        sensor.Start();

        Assert.Equal(Grams(1900), await reading.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        sensor.Stop();
    }

    [Fact]
    public void Kern_reads_24_bits_pulses_the_gain_and_carries_a_wrapped_reading_only_when_its_base_weight_is_in_the_upper_half()
    {
        var chip = new Converter(24, 0x5A5A5A);
        using var low = Kern(chip, Gain.Times64, 0x000080);
        using var high = Kern(new Converter(24, 0x000100, 0x000100, 0x900000), Gain.Times128, 0xF00000);

        high.SetTare(Weight.Zero); // reads one conversion and drops it

        Assert.Equal((0x5A5A5A, 27), (low.ReadRaw(), chip.Pulses));
        Assert.Equal(Grams(0x100100 * 0.001), high.ReadWeight(1));
        Assert.Equal(0x900000, high.ReadRaw());
    }
}
