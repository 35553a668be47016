using Evrelin.Scale.Enums;
using Evrelin.Scale.Helpers;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Options.Providers;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.External.Core.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Newtonsoft.Json.Linq;

namespace Evrelin.Scale.Tests.Options;

public class SettingsTests
{
    private static IConfigurationRoot ShippedSettings(long key) =>
        new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddDefaultAppSettingsJsonFile()
            .AddOsBasedAppSettingsJsonFile()
            .AddHardwareKeySpecificAppSettingsJsonFile(null, HardwareKeyParser.Parse(key))
            .AddSupportedExternalScalesAppSettingsJsonFile()
            .AddDimensionalFactorsAppSettingsJsonFile()
            .Build();

    [Theory]
    [InlineData(0x4D12E0DB2069L, "4D Scale")]
    [InlineData(0x4DA2E29C20A5L, "4D Scale Mini")]
    [InlineData(0x4D82C198002BL, "4D Scale Micro")]
    public void The_shipped_settings_hold_every_required_section_for_each_model(long key, string productName)
    {
        var configuration = ShippedSettings(key);

        Assert.Equal(productName, configuration.ProductName());
        Assert.NotEmpty(configuration.GetSection(UpdateOptions.SectionName).GetRequired<UpdateOptions>().UpdateApp);
        Assert.Equal(500, configuration.GetSection(ThrottlingOptions.SectionName).GetRequired<ThrottlingOptions>().UsbEvents);
        Assert.NotEmpty(configuration.GetSection(LaserDimensionerV1Options.SectionName).GetRequired<LaserDimensionerV1Options>().X.SensorAddress);
        Assert.NotEqual(0, configuration.GetSection(Key48Options.SectionName).GetRequired<Key48Options>().LdaPin);
        Assert.NotEqual(0, configuration.GetSection(UltrasonicDimensionerV1Options.SectionName).GetRequired<UltrasonicDimensionerV1Options>().TriggerPin);
        Assert.NotEmpty(configuration.GetSection(SupportedHidScalesOptions.SectionName).GetRequired<SupportedHidScalesOptions>().ExtractSupportedHidScales());
        Assert.Equal(Enum.GetValues<DimensionalFactor>(), new DimensionalFactorValueProvider(configuration).All.Select(value => value.Factor));
    }

    [Fact]
    public void A_model_without_a_settings_file_is_refused_by_name()
    {
        var undefinedModel = HardwareKeyConstructor.Construct(2024, 1, HardwareKeyDeviceVersion.Unknown, WeightSensorKind.Usb,
            DimensionerKind.Unknown, false, false, false, false, ProductionPlace.Bulgaria);

        var exception = Assert.Throws<ApplicationException>(() => new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddHardwareKeySpecificAppSettingsJsonFile(HardwareKeyParser.Parse(undefinedModel), HardwareKeyParser.Parse(0x4D12E0DB2069L)));

        Assert.Contains("appsettings.Model.Undefined.json", exception.Message);
    }

    [Fact]
    public void Configured_options_bind_the_ads_gain_and_a_container_without_its_unit_is_not_yet_known()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AdsScaleV2:Gain"] = "Times128",
            ["Container:X"] = "50", ["Container:Y"] = "40", ["Container:Z"] = "30"
        }).Build();

        Assert.Equal(Evrelin.Scale.RaspberryPi.Enums.Gain.Times128, configuration.GetSection(AdsScaleV2Options.SectionName).GetRequired<AdsScaleV2Options>().Gain);
        Assert.Null(configuration.GetSection(ContainerOptions.SectionName).GetRequired<ContainerOptions>().ToRecordOrDefault());
    }

    [Fact]
    public void Writable_options_write_their_section_into_the_file_and_reload_the_configuration()
    {
        var folder = Directory.CreateTempSubdirectory("writable-").FullName;

        try
        {
            File.WriteAllText(Path.Combine(folder, "settings.json"), """{ "Other": { "Kept": true }, "KernScaleV1": { "DataPin": 5 } }""");
            var configuration = new ConfigurationBuilder().SetBasePath(folder).AddJsonFile("settings.json", optional: true, reloadOnChange: false).Build();
            var options = configuration.GetSection(KernScaleV1Options.SectionName).GetOptional<KernScaleV1Options>();
            using var files = new PhysicalFileProvider(folder);
            var writable = new WritableOptions<KernScaleV1Options>(files, configuration, options, KernScaleV1Options.SectionName, "settings.json",
                kern => new { kern.RawBaseWeight });

            writable.Update(kern => kern.RawBaseWeight = 8_400_000);

            var written = JObject.Parse(File.ReadAllText(Path.Combine(folder, "settings.json")));
            Assert.True((bool)written["Other"]!["Kept"]!);
            Assert.Equal("""{"RawBaseWeight":8400000}""", written["KernScaleV1"]!.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(8_400_000, writable.Value.RawBaseWeight);
            Assert.Equal(8_400_000, configuration.GetValue<int>("KernScaleV1:RawBaseWeight"));
            Assert.True(configuration.GetSection(KernScaleV1Options.SectionName).GetOptional<KernScaleV1Options>().IsCalibrated);

            // A section the file lacks starts from the options in use: the update applies to them once.
            var added = new WritableOptions<KernScaleV1Options>(files, configuration, new KernScaleV1Options { RawBaseWeight = 1 }, "Added", "settings.json");
            added.Update(kern => kern.RawBaseWeight *= 2);
            Assert.Equal(2, added.Value.RawBaseWeight);
            Assert.Equal(2, configuration.GetValue<int>("Added:RawBaseWeight"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
