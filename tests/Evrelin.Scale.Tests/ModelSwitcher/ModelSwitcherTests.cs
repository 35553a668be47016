using Evrelin.Scale.ModelSwitcher.Enums;
using Evrelin.Scale.ModelSwitcher.Extensions;

namespace Evrelin.Scale.Tests.ModelSwitcher;

[Collection(KeyFileCollection.Name)]
public class ModelSwitcherTests
{
    private const string Program = "Evrelin.Scale.ModelSwitcher";

    private static long? KeyInFile() =>
        File.Exists(KeyFileBackup.KeyFilePath) ? BitConverter.ToInt64(File.ReadAllBytes(KeyFileBackup.KeyFilePath)) : null;

    [Fact]
    public void Menu_writes_the_key_of_the_chosen_model()
    {
        var run = ProgramRun.Start(Program, "0\n3\n");

        Assert.Equal(0, run.ExitCode);
        Assert.Contains("'0' is not one of the items.", run.Output);
        Assert.Contains("Using hardware key for model 'Micro'", run.Output);
        Assert.Equal((long)ModelHardwareKey.August_2022_External_V1, KeyInFile());
    }

    [Fact]
    public void Set_writes_a_custom_key_and_names_its_model()
    {
        var run = ProgramRun.Start(Program, null, "--set", "0x4DA2E29C20A5");

        Assert.Equal(0, run.ExitCode);
        Assert.Contains("Using hardware key for model 'Mini'", run.Output);
        Assert.Equal(0x4DA2E29C20A5L, KeyInFile());
    }

    [Fact]
    public void Set_refuses_a_malformed_key_and_keeps_the_file()
    {
        ProgramRun.Start(Program, null, "--set", "0x4D12E0DB2069");

        var run = ProgramRun.Start(Program, null, "--set", "4D12E0DB2069");

        Assert.Equal(255, run.ExitCode);
        Assert.Contains("Invalid key format", run.Error);
        Assert.Equal(0x4D12E0DB2069L, KeyInFile());
    }

    [Fact]
    public void Set_refuses_a_key_with_a_wrong_crc_and_keeps_the_file()
    {
        ProgramRun.Start(Program, null, "--set", "0x4D12E0DB2069");

        var run = ProgramRun.Start(Program, null, "--set", "0x4D12E0DB2068");

        Assert.Equal(255, run.ExitCode);
        Assert.Contains("Failed to process hardware key '0x4D12E0DB2068'", run.Error);
        Assert.Equal(0x4D12E0DB2069L, KeyInFile());
    }

    [Fact]
    public void Dump_prints_the_fields_of_the_current_key()
    {
        ProgramRun.Start(Program, null, "--set", "0x4DB301A000EE");

        var run = ProgramRun.Start(Program, null, "--dump");

        Assert.Equal(0, run.ExitCode);
        Assert.Contains("Recognised 0x4DB301A000EE as model '0x4DB301A000EE: November 2024, V1 (Micro) with UART Scale'", run.Output);
        Assert.Contains("[crc                  ] 0xEE", run.Output);
        Assert.Contains("[production           ] 11 / 2024", run.Output);
        Assert.Contains("[device version       ] ExternalV1", run.Output);
        Assert.Contains("[weight sensor kind   ] Uart", run.Output);
        Assert.Contains("[dimensioner kind     ] Unknown", run.Output);
    }

    [Fact]
    public void Clear_deletes_the_key_file_and_dump_then_asks_for_a_key()
    {
        ProgramRun.Start(Program, null, "--set", "0x4D12E11B2020");

        var clear = ProgramRun.Start(Program, null, "--clear");
        var dump = ProgramRun.Start(Program, null, "--dump");

        Assert.Equal(0, clear.ExitCode);
        Assert.Null(KeyInFile());
        Assert.Equal(255, dump.ExitCode);
        Assert.Contains("No hardware key file was found", dump.Output);
    }

    [Theory]
    [InlineData("--set 0x4D12E0DB2069", 0x4D12E0DB2069L)]
    [InlineData("0xabc", 0xABCL)]
    public void Hex_key_input_is_read_as_a_big_endian_number(string input, long expected)
    {
        var bytes = input.ResolveHexStringKey().AsciiToHex().PadLong().Reverse().ToArray();

        Assert.Equal(expected, BitConverter.ToInt64(bytes));
    }

    [Fact]
    public void Hex_key_input_needs_exactly_one_hex_number()
    {
        Assert.Throws<ArgumentException>(() => "0x12 0x34".ResolveHexStringKey());
    }

    [Fact]
    public void Hex_key_input_longer_than_a_long_is_refused()
    {
        Assert.ThrowsAny<ArgumentException>(() => "0x1234567890ABCDEF01".ResolveHexStringKey().AsciiToHex().PadLong());
    }
}
