/*
 * Command-line entry point that sets, shows or removes the stored hardware key, after first
 * checking for admin rights where the OS needs them. With no arguments the user picks a model from
 * the enum, and with --set a hex key is parsed instead. Either way the key is checked by
 * HardwareKeyParser and then written as eight machine-order bytes through KeyFileHelper. --dump
 * reads those bytes back and prints the decoded fields, naming the model when the key matches an
 * enum member. --clear deletes the file.
 */
using System.CommandLine;
using System.CommandLine.Builder;
using System.Reflection;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.ModelSwitcher.Enums;
using Evrelin.Scale.ModelSwitcher.Extensions;
using Evrelin.Scale.ModelSwitcher.Helpers;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Helpers;

namespace Evrelin.Scale.ModelSwitcher;

class Program
{
    static async Task<int> Main(string[] args)
    {
        try
        {
            // The privilege check runs before any command is built, so --dump and --clear also
            // fail without rights on systems that need them.
            if (OperatingSystemHelper.RequiresAdministrativePrivileges() && !ProcessHelper.IsAdministrator)
            {
                throw new ApplicationException("This app requires administrative privileges");
            }

            var dumpCommand = new Command("--dump", description: "Dumps information about the hardware key currently in use.");
            var clearCommand = new Command("--clear", description: "Clears the current hardware key.");

            var rootCommand = new RootCommand("")
            {
                new Option<string>("--set", description: "Sets a custom hardware key in hex (0x123ABC...) format.")
                {
                    IsRequired = false
                }
            };

            rootCommand.Add(dumpCommand);
            rootCommand.Add(clearCommand);
            rootCommand.Description = "4D Scale Model Switcher Utility";
            // The naming-convention binder matches the --set option to the handler parameter by
            // name, so the parameter must stay named set.
            rootCommand.Handler = System.CommandLine.NamingConventionBinder.CommandHandler.Create<string>(RootCommandHandler);
            dumpCommand.Handler = System.CommandLine.NamingConventionBinder.CommandHandler.Create(DumpCommandHandler);
            clearCommand.Handler = System.CommandLine.NamingConventionBinder.CommandHandler.Create(ClearCommandHandler);

            // Returns the chosen handler's exit code, which is 0 on success and -1 on handled
            // failures.
            return await rootCommand.InvokeAsync(args);
        }
        catch (Exception ex)
        {
            Console.Error.Write(ex.Message);
            Console.Error.WriteLine();

            return -1;
        }
    }

    private static int RootCommandHandler(string @set)
    {
        try
        {
            // When --set is omitted it binds as null, and the interactive model prompt is used
            // instead.
            var key = @set == null
                ? ResolveSelectedModelKey()
                : ResolveParamModelKey(@set);

            // Validation comes before writing, so a key the parser rejects never replaces the
            // stored file.
            ValidateKey(key);
            UseKey(key);

            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.Write(ex.Message);
            Console.Error.WriteLine();

            return -1;
        }
    }

    private static int DumpCommandHandler()
    {
        Console.Clear();

        var hardwareKey = GetCurrentKey();
        if (hardwareKey == null)
        {
            Console.WriteLine("No hardware key file was found. Please set a hardware key first!");
            return -1;
        }

        DumpKey((long)hardwareKey);
        return 0;
    }

    private static int ClearCommandHandler()
    {
        // Once the file is gone, --dump reports that no key is set until a key is written again.
        KeyFileHelper.DeleteKeyFile();

        Console.WriteLine("Hardware key file deleted");
        return 0;
    }

    private static long ResolveSelectedModelKey()
    {
        var options = Enum.GetValues<ModelHardwareKey>();

        // The chosen member's numeric value is the key itself, so the cast yields it without any
        // lookup.
        return (long)Sharprompt.Prompt.Select(
            "Which model would you like to use?",
            options);
    }

    private static long ResolveParamModelKey(string keyRaw)
    {
        // Trace for "0x4D82C198002B": the digits become bytes 4D 82 C1 98 00 2B and are padded to
        // 00 00 4D 82 C1 98 00 2B. They are then reversed into little-endian order, so ToInt64
        // yields 0x4D82C198002B on a little-endian host.
        return BitConverter.ToInt64(keyRaw
            .ResolveHexStringKey().AsciiToHex().PadLong().Reverse().ToArray());
    }

    private static void ValidateKey(long key)
    {
        var parsedKey = HardwareKeyParser.TryParse(key, out var hardwareKey);

        if (!parsedKey || hardwareKey == null)
        {
            throw new ApplicationException($"Failed to process hardware key '0x{key:X4}'");
        }

        Console.WriteLine($"Using hardware key for model '{hardwareKey.ModelName()}'");
    }

    private static void UseKey(long key)
    {
        // GetBytes uses machine byte order, which matches the BitConverter.ToInt64 read in
        // GetCurrentKey.
        KeyFileHelper.WriteKeyFile(BitConverter.GetBytes(key));
    }

    private static long? GetCurrentKey()
    {
        var keyBytes = KeyFileHelper.ReadKeyFile();
        // ToInt64 reads the first eight bytes of the file, and a file shorter than that throws.
        return keyBytes != null ? BitConverter.ToInt64(keyBytes) : null;
    }

    private static void DumpKey(long hardwareKey)
    {
        var parsedKey = HardwareKeyParser.TryParse(hardwareKey, out var hardwareKeyObject);

        if (!parsedKey)
        {
            Console.WriteLine($"Failed to parse key 0x{hardwareKey:X8}");
            Console.WriteLine();
            Console.WriteLine();
            return;
        }

        // GetName returns null for a value with no enum member, and TryParse then fails, which
        // sends the key to the "not recognised" branch.
        var name = Enum.GetName(typeof(ModelHardwareKey), hardwareKey);
        var isKnownModel = Enum.TryParse<ModelHardwareKey>(name, out var resultEnumKey);

        if (isKnownModel)
        {
            var actualEnum = resultEnumKey;

            // Reflection fetches the member's Display attribute so that its descriptive name can
            // be printed.
            var display = actualEnum.GetType().GetMember(actualEnum.ToString())
                    .First()
                    .GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>()?.Name;

            // TryParse succeeded above, so the parsed object supplies the hex text here and the
            // field values printed below.
            Console.WriteLine($"Recognised 0x{hardwareKeyObject!.ToHex()} as model '{display}'");
        }
        else
        {
            Console.WriteLine($"0x{hardwareKeyObject!.ToHex()} is a valid hardware key, but wasn't recognised as an existing model");
        }

        Console.WriteLine();

        Console.WriteLine($"     [crc                  ] 0x{hardwareKeyObject.Crc8:X2}");

        Console.WriteLine();
        // The month is zero-padded to two digits, e.g. 8 prints as 08.
        Console.WriteLine($"     [production           ] {hardwareKeyObject.ProductionMonth:00} / {hardwareKeyObject.ProductionYearFourDigits}");

        Console.WriteLine();
        Console.WriteLine($"     [device version       ] {hardwareKeyObject.DeviceVersion}");

        Console.WriteLine();
        Console.WriteLine($"     [weight sensor kind   ] {hardwareKeyObject.WeightSensorKind}");
        Console.WriteLine($"     [dimensioner kind     ] {hardwareKeyObject.DimensionerKind}");

        Console.WriteLine();
        Console.WriteLine($"     [nfc?                 ] {(hardwareKeyObject.HasNfc ? "yes" : "no")}");
        Console.WriteLine($"     [accelerometer?       ] {(hardwareKeyObject.HasAccelerometer ? "yes" : "no")}");
        Console.WriteLine($"     [ambilight?           ] {(hardwareKeyObject.HasAmbilight ? "yes" : "no")}");
        Console.WriteLine($"     [package detector?    ] {(hardwareKeyObject.HasPackageDetector ? "yes" : "no")}");

        Console.WriteLine();
        Console.WriteLine($"     [production place     ] {hardwareKeyObject.ProductionPlace}");
    }
}
