using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Pennsylvania.Implementations;
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.TestApp.Demos;
using Evrelin.Scale.Tests.ModelSwitcher;

namespace Evrelin.Scale.Tests.TestApp;

[Collection(KeyFileCollection.Name)]
public class TestAppTests
{
    [Fact]
    public void Calibrate_on_the_mock_scale_writes_the_container_and_tare_to_the_calibration_file()
    {
        var calibrationFile = Path.Combine(AppContext.BaseDirectory, "appsettings.HardwareCalibration.json");
        var original = File.Exists(calibrationFile) ? File.ReadAllText(calibrationFile) : null;
        if (File.Exists(KeyFileBackup.KeyFilePath)) File.Delete(KeyFileBackup.KeyFilePath);
        File.Delete(calibrationFile);

        try
        {
            var run = ProgramRun.Start("Evrelin.Scale.TestApp", "\nc\n\n");

            Assert.Contains("Using *mock* 4D Scale", run.Output);
            Assert.Contains("Model Regular", run.Output);
            Assert.Contains("Reading data from dimensioner", run.Output);

            var container = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(calibrationFile))["Container"]!;
            Assert.Equal("Centimeters", (string?)container["Unit"]);
            Assert.All(new[] { "X", "Y", "Z" }, side => Assert.InRange((double)container[side]!, 25 * 1.7, 34 * 1.7));
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, container["Tare"]!.Type);
        }
        finally
        {
            File.Delete(calibrationFile);
            if (original is not null)
            {
                File.WriteAllText(calibrationFile, original);
            }
        }
    }

    [Fact]
    public void Demo_shows_the_net_weight_and_the_package_size_in_raw_metric_and_imperial_units()
    {
        var container = new Dimensions(DimensionUnits.Centimeters, 50, 40, 60);
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);

        try
        {
            var iteration = 0;
            Demo.DumpStats(ref iteration, new FixedScale(new Weight(WeightUnits.Pounds, 2)),
                new FixedDimensioner(new Dimensions(DimensionUnits.Centimeters, 24.6, 14.6, 34.6)), null,
                new Weight(WeightUnits.Pounds, 0.5), container, default);
        }
        finally
        {
            Console.SetOut(console);
        }

        var lines = output.ToString();
        Assert.Contains($"Net {new Weight(WeightUnits.Pounds, 2),8:N4}", lines);
        Assert.Contains($"Net {new Weight(WeightUnits.Grams, 907.18474),8:N4}", lines);
        Assert.Contains($"Net {new Weight(WeightUnits.Ounces, 32),8:N4}", lines);
        Assert.Contains($"Tare {new Weight(WeightUnits.Grams, 226.796185),8:N4}", lines);
        Assert.Contains($"Rnd Dimensions {new Dimensions(DimensionUnits.Centimeters, 25.4, 25.4, 25.4)}", lines);
        Assert.Contains($"Rnd Dimensions {new Dimensions(DimensionUnits.Inches, 10, 10, 10)}", lines);
    }

    [Fact]
    public async Task The_real_demo_takes_a_key_without_a_dimensioner_as_a_scale_alone()
    {
        // The Micro model: a UART scale and no dimensioner. Its scale is not calibrated yet: the demo offers the calibration.
        using var key = new MockHardwareKeyDevice(0x4DB301A000EE);
        using var usb = new UsbEnumeratorService();
        var output = new StringWriter();
        var (console, input) = (Console.Out, Console.In);
        Console.SetOut(output);
        Console.SetIn(new StringReader("n\n"));

        try
        {
            await RealDeviceDemo.RunAsync(null!, null!, key, new ContainerOptions(), new KernScaleV1Options(), new AdsScaleV2Options(),
                new UsbScaleV2Options(), new UartScaleV2Options { SupportsCalibration = true }, new LaserDimensionerV1Options(),
                new InfraredPackageDetectorV1Options(), null!, usb, null!, null!, [], new PennsylvaniaScaleSerialPortProvider(), null!, new DewaltDimensionerV1Options(), new JrtDimensionerV1Options());
        }
        finally
        {
            Console.SetOut(console);
            Console.SetIn(input);
        }

        Assert.Contains("The 4D Scale must be calibrated.", output.ToString());
    }

    private sealed class FixedScale(Weight weight) : IWeightSensor
    {
        public Weight ReadWeight(int iterations) => weight;
        public double ReadRaw() => weight.Value;
        public void Dispose() { }
    }

    private sealed class FixedDimensioner(Dimensions reading) : IDimensioner
    {
        public event EventHandler? Started, Stopped;
        public event EventHandler<Exception?>? Interrupted, ReadingLost;
        public event EventHandler<Dimensions>? ReadingReceived;
        public event EventHandler<DimensionerStatus>? StatusReceived;
        public event EventHandler<string?>? ErrorReceived;
        public event EventHandler<DimensionerAxis>? AxisReadingReceived;
        public void Start() { }
        public void Stop() { }
        public Dimensions? UseLastReading() => reading;
        public void Dispose() { }
    }
}
