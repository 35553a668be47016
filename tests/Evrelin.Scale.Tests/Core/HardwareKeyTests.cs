using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Core.Exceptions;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Helpers;
using Evrelin.Scale.ModelSwitcher.Enums;

namespace Evrelin.Scale.Tests.Core;

public class HardwareKeyTests
{
    public static TheoryData<long> ModelKeys() => new(Enum.GetValues<ModelHardwareKey>().Select(key => (long)key));

    [Theory]
    [MemberData(nameof(ModelKeys))]
    public void The_crc_of_every_model_key_is_valid(long key)
    {
        Assert.True(HardwareKeyHelper.ValidateCrc(key));
    }

    [Fact]
    public void Parse_reads_every_field_of_a_key()
    {
        var key = HardwareKeyParser.Parse(0x4D12E0DB2069L);

        Assert.Equal((byte)'M', key.Header);
        Assert.Equal(1, key.ProductionMonth);
        Assert.Equal(2023, key.ProductionYearFourDigits);
        Assert.Equal(HardwareKeyDeviceVersion.RegularV2, key.DeviceVersion);
        Assert.Equal(WeightSensorKind.Usb, key.WeightSensorKind);
        Assert.Equal(DimensionerKind.EXTERNAL_DeWalt, key.DimensionerKind);
        Assert.Equal((false, false, true, false), (key.HasNfc, key.HasAccelerometer, key.HasAmbilight, key.HasPackageDetector));
        Assert.Equal(ProductionPlace.Bulgaria, key.ProductionPlace);
        Assert.Equal("Regular", key.ModelName());
    }

    [Fact]
    public void Constructed_keys_parse_back_to_their_fields()
    {
        var raw = HardwareKeyConstructor.Construct(2024, 11, HardwareKeyDeviceVersion.DesktopV3, WeightSensorKind.Ads,
            DimensionerKind.EXTERNAL_JRT, true, false, false, true, ProductionPlace.China);

        var key = HardwareKeyParser.Parse(raw);

        Assert.Equal((11, 24, WeightSensorKind.Ads, DimensionerKind.EXTERNAL_JRT), (key.ProductionMonth, key.ProductionYear, key.WeightSensorKind, key.DimensionerKind));
        Assert.Equal((true, true, ProductionPlace.China), (key.HasNfc, key.HasPackageDetector, key.ProductionPlace));
        Assert.Equal("Mini", key.ModelName());
    }

    [Fact]
    public void Parse_refuses_a_corrupted_key_and_names_it()
    {
        var exception = Assert.Throws<InvalidHardwareKeyException>(() => HardwareKeyParser.Parse(0x4D12E0DB2068L));

        Assert.Equal(0x4D12E0DB2068L, exception.RawHardwareKey);
    }

    [Fact]
    public void A_key_without_the_M_header_is_not_a_key_even_with_a_valid_crc()
    {
        var withoutHeader = 0x4E12E0DB2000L | HardwareKeyHelper.CalculatePayloadCrc(0x4E12E0DB2000L);

        Assert.True(HardwareKeyHelper.ValidateCrc(withoutHeader));
        Assert.False(HardwareKeyParser.TryParse(withoutHeader, out _));
    }

    [Fact]
    public void The_operating_system_is_known_on_linux_and_needs_root()
    {
        if (!OperatingSystem.IsLinux())
        {
            return;
        }

        Assert.Contains(OperatingSystemHelper.OperatingSystem, new KnownOperatingSystem?[] { KnownOperatingSystem.Linux, KnownOperatingSystem.Raspbian });
        Assert.True(OperatingSystemHelper.RequiresAdministrativePrivileges());
    }
}
