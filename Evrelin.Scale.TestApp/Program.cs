/*
 * Runs a console test app that either calibrates or demos a 4D scale, on a mock or a real path
 * depending on whether the process is on real hardware. Main first points the current directory at
 * the content root. It then builds a layered configuration whose hardware-specific layer depends
 * on a hardware key read beforehand. The user picks an action by one letter, and the shared
 * providers and key device are then created and handed to the chosen runner.
 * PoorMansDependencyInjection constructs every service, choosing implementations by operating
 * system and, in the real demo, by the dimensioner kind in the hardware key.
 */
using System;
using System.Collections.Generic;
using System.Device.Gpio;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Evrelin.Scale.Common.Configuration;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Common.Providers;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Exceptions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Enums;
using Evrelin.Scale.External.Core.Models;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Core.Logging;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.RaspberryPi.Implementations;
using Evrelin.Scale.External.Dimensioner.Windows.Implementations;
using Evrelin.Scale.External.LibUsb.Contracts;
using Evrelin.Scale.External.LibUsb.Implementations;
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.External.Pennsylvania.Implementations;
using Evrelin.Scale.External.RaspberryPi.Contracts;
using Evrelin.Scale.External.RaspberryPi.Services;
using Evrelin.Scale.External.Services;
using Evrelin.Scale.Linux.Providers;
using Evrelin.Scale.Mock.Providers;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Providers;
using Evrelin.Scale.TestApp.Common.Helpers;

namespace Evrelin.Scale.TestApp;

/// <summary>
/// Builds configuration roots from JSON files under the content root. The full build first needs a
/// smaller build so the hardware key can be read.
/// </summary>
public static class AppConfigurationBuilder
{
    /// <summary>
    /// One provider instance is shared by every static call, so all content-root lookups go through
    /// the same object.
    /// </summary>
    private static IAppContentRootProvider appContentRootProvider =
        new AppContentRootProvider();


    public static string ResolvePathToContentRoot()
    {
        return appContentRootProvider.ResolvePathToContentRoot();
    }


    /// <summary>
    /// This overload resolves the content root afresh on each call and delegates to the overload
    /// that takes a directory.
    /// </summary>
    public static IConfiguration BuildConfiguration()
    {
        var rootDirectory = ResolvePathToContentRoot();

        return BuildConfiguration(rootDirectory);
    }


    /// <summary>
    /// Works in two passes. A minimal configuration is built first only so a hardware key can be
    /// read, and that key plus the current software key choose the hardware-key-specific file that
    /// joins the final build.
    /// </summary>
    public static IConfiguration BuildConfiguration(string rootDirectory)
    {
        var configurationBuilder = new ConfigurationBuilder();

        var initialConfiguration =
            GetInitialConfiguration(rootDirectory);

        // ReadHardwareKey returns null on most device failures, so this key may be null. A corrupt
        // key instead throws InvalidHardwareKeyException out of this method.
        var hardwareKey =
            PoorMansDependencyInjection.ReadHardwareKey(
                initialConfiguration);

        // The key from FileKeyProvider wins, and SoftwareKeyProvider is asked only when that
        // returns null.
        var currentSoftwareKey =
            FileKeyProvider.TryResolveKey() ??
            SoftwareKeyProvider.ResolveKey();

        // Later sources override earlier ones for the same key. A value in the overrides file
        // therefore beats the calibration, user and hardware-specific files, and the default file
        // is the base that all of them can replace. Reordering these calls changes which file
        // wins.
        var configuration =
            configurationBuilder
                .SetBasePath(rootDirectory)
                .AddDefaultAppSettingsJsonFile()
                .AddHardwareKeySpecificAppSettingsJsonFile(hardwareKey,
                    currentSoftwareKey)
                .AddSupportedExternalScalesAppSettingsJsonFile()
                .AddUserAppSettingsJsonFile()
                .AddHardwareCalibrationAppSettingsJsonFile()
                .AddOverridesAppSettingsJsonFile()
                .Build();

        return configuration;
    }


    /// <summary>
    /// Builds the same defaults-plus-overrides pair as the overload below, but resolves the content
    /// root here instead of taking it as an argument.
    /// </summary>
    public static IConfigurationRoot GetInitialConfiguration()
    {
        var configurationBuilder = new ConfigurationBuilder();
        var rootDirectory = ResolvePathToContentRoot();

        var initialConfiguration =
            configurationBuilder
                .SetBasePath(rootDirectory)
                .AddDefaultAppSettingsJsonFile()
                .AddOverridesAppSettingsJsonFile()
                .Build();

        return initialConfiguration;
    }

    /// <summary>
    /// Includes only the default and overrides files, because the hardware key that selects the
    /// hardware-specific layer is not known yet at this stage.
    /// </summary>
    public static IConfigurationRoot GetInitialConfiguration(
        string rootDirectory)
    {
        var configurationBuilder = new ConfigurationBuilder();

        var initialConfiguration =
            configurationBuilder
                .SetBasePath(rootDirectory)
                .AddDefaultAppSettingsJsonFile()
                .AddOverridesAppSettingsJsonFile()
                .Build();

        return initialConfiguration;
    }
}

public static class Constants
{
    public static readonly TimeSpan UsbEventsThrottlingTime =
        TimeSpan.FromMilliseconds(500);
}

/// <summary>
/// Constructs concrete services by hand, choosing implementations by operating system where the
/// platform matters. Every method here returns a newly created instance on each call.
/// </summary>
public static class PoorMansDependencyInjection
{
    public static IMachineIdProvider ResolveMachineIdProvider()
    {
        var operatingSystem = OperatingSystemHelper.OperatingSystem;
        // A null OperatingSystem throws before the switch is reached, and any unlisted enum value
        // hits the discard arm and also throws, so callers never receive null. Mac maps to the
        // same provider type as Windows.
        IMachineIdProvider machineIdProvider =
            operatingSystem is not { } knownOperatingSystem
                ? throw new NotSupportedException(
                    "Unknown operating system detected while trying to determine Machine ID provider!")
                : knownOperatingSystem switch
                {
                    KnownOperatingSystem.Raspbian =>
                        new CpuSerialNumberBasedMachineIdProvider(),
                    KnownOperatingSystem.Linux =>
                        new FileMachineIdProvider(),
                    KnownOperatingSystem.Windows =>
                        new WindowsNetbiosMachineIdProvider(),
                    KnownOperatingSystem.Mac =>
                        new WindowsNetbiosMachineIdProvider(),
                    _ =>
                        throw new NotSupportedException(
                            $"Unexpected operating system {operatingSystem} while trying to determine Machine ID provider!")
                };

        return machineIdProvider;
    }


    /// <summary>
    /// Returns a mock device seeded with the model from FileKeyProvider when it resolves one, and
    /// otherwise with the software model. Both lookups run up front, even when the file model ends
    /// up being used.
    /// </summary>
    public static IHardwareKeyDevice ResolveHardwareKeyDevice(
        IConfiguration configuration)
    {
        var currentFileModel = FileKeyProvider.TryResolveModel();
        var softwareModel = SoftwareKeyProvider.ResolveModel();

        var mockFileModel = currentFileModel ?? softwareModel;
        var mockHardwareKeyDevice =
            new Evrelin.Scale.Mock.Devices.MockHardwareKeyDevice(
                mockFileModel);

        return mockHardwareKeyDevice;
    }


    /// <summary>
    /// Reads the key once, and the using declaration disposes the device however the try block
    /// exits.
    /// </summary>
    public static HardwareKey ReadHardwareKey(IConfiguration configuration)
    {
        try
        {
            using var hardwareKeyDevice =
                ResolveHardwareKeyDevice(configuration);

            var hardwareKey = hardwareKeyDevice.ReadHardwareKey();
            return hardwareKey;
        }
        catch (InvalidHardwareKeyException exception)
        {
            // A corrupt key is rethrown as a new InvalidHardwareKeyException carrying the same raw
            // value, formatted as eight upper-case hex digits (255 becomes 000000FF), with the
            // original exception kept as the inner one.
            throw new InvalidHardwareKeyException(exception.RawHardwareKey,
                $"Detected possibly corrupt hardware key '{exception.RawHardwareKey:X8}'!",
                exception);
        }
        catch (InvalidOperationException exception)
        {
            // An InvalidOperationException, and below it any other exception, yields null rather
            // than throwing, so callers must cope with a missing key.
            return null;
        }
        catch (Exception exception)
        {
            return null;
        }
    }


    public static IHidSharpHidEnumeratorService
        ResolveHidSharpHidEnumeratorService()
    {
        var hidSharpHidEnumeratorService =
            new HidSharpHidEnumeratorService();

        return hidSharpHidEnumeratorService;
    }

    public static IUsbEnumeratorService ResolveUsbEnumeratorService()
    {
        var usbEnumeratorService = new UsbEnumeratorService();
        return usbEnumeratorService;
    }

    public static IBashCommandService ResolveBashCommandService()
    {
        var bashCommandService = new BashCommandService();
        return bashCommandService;
    }


    /// <summary>
    /// Windows reads HID through HidSharp, while Linux and Raspbian go through bash commands. Each
    /// arm casts to IHidStreamProvider so the switch has a common type that also admits the null
    /// arm. That null, for Mac or an unknown system, is turned into an exception below.
    /// </summary>
    public static IHidStreamProvider ResolveHidStreamProvider(
        IHidSharpHidEnumeratorService hidSharpHidEnumeratorService,
        IBashCommandService bashCommandService)
    {
        var hidStreamProvider =
            OperatingSystemHelper.OperatingSystem switch
            {
                KnownOperatingSystem.Windows =>
                    (IHidStreamProvider)new HidSharpHidStreamProvider(
                        hidSharpHidEnumeratorService),
                KnownOperatingSystem.Linux =>
                    (IHidStreamProvider)new BashHidStreamProvider(
                        bashCommandService),
                KnownOperatingSystem.Raspbian =>
                    (IHidStreamProvider)new BashHidStreamProvider(
                        bashCommandService),
                _ => null
            };

        // Any platform outside the three arms fails here at resolution time with a plain Exception
        // naming the operating system.
        if (hidStreamProvider is null)
        {
            var message =
                $"Unsupported platform {OperatingSystemHelper.OperatingSystem}";
            var exception = new Exception(message);

            throw exception;
        }

        return hidStreamProvider;
    }


    public static IHidScaleStreamInspector ResolveHidScaleStreamInspector()
    {
        var hidScaleStreamInspector = new HidScaleStreamInspector();
        return hidScaleStreamInspector;
    }


    public static ISerialDeviceEnumerationService
        ResolveSerialDeviceEnumerationService()
    {
        // Windows gets the SerialPortStream-based service, and Raspbian, Linux and Mac all use the
        // bash-based one. As with the machine ID provider, a null system throws before the switch
        // and an unlisted value throws in the discard arm.
        ISerialDeviceEnumerationService serialDeviceEnumerationService =
            OperatingSystemHelper.OperatingSystem
                is not { } knownOperatingSystem
                ? throw new NotSupportedException(
                    "Unknown operating system detected while trying to determine Serial Device enumeration service!")
                : knownOperatingSystem switch
                {
                    KnownOperatingSystem.Raspbian =>
                        new BashSerialDeviceEnumerationService(),
                    KnownOperatingSystem.Linux =>
                        new BashSerialDeviceEnumerationService(),
                    KnownOperatingSystem.Windows =>
                        new SerialPortStreamSerialDeviceEnumerationService(),
                    KnownOperatingSystem.Mac =>
                        new BashSerialDeviceEnumerationService(),
                    _ =>
                        throw new NotSupportedException(
                            $"Unexpected operating system {knownOperatingSystem} while trying to determine Serial Device enumeration service!")
                };

        return serialDeviceEnumerationService;
    }

    public static IPennsylvaniaScaleSerialPortProvider
        ResolvePennsylvaniaScaleSerialPortProvider()
    {
        var serialPortProvider =
            new PennsylvaniaScaleSerialPortProvider();
        return serialPortProvider;
    }

    public static ILogger ResolveLogger()
    {
        var logger = new DebugLogger();
        return logger;
    }


    /// <summary>
    /// Both dimensioner provider factories take the same enumeration service and logger. The caller
    /// decides which one to build from the hardware key's dimensioner kind.
    /// </summary>
    public static IDimensionerSerialPortProvider
        ResolveDewaltDimensionerSerialPortProvider(
            ISerialDeviceEnumerationService serialDeviceEnumerationService,
            ILogger logger)
    {
        var dewaltDimensionerSerialPortProvider =
            new DewaltDimensionerSerialPortProvider(
                serialDeviceEnumerationService,
                logger);

        return dewaltDimensionerSerialPortProvider;
    }

    public static IDimensionerSerialPortProvider
        ResolveJrtDimensionerSerialPortProvider(
            ISerialDeviceEnumerationService serialDeviceEnumerationService,
            ILogger logger)
    {
        var jrtDimensionerSerialPortProvider =
            new JrtDimensionerSerialPortProvider(
                serialDeviceEnumerationService,
                logger);

        return jrtDimensionerSerialPortProvider;
    }


    public static IDimensionerManager ResolveDimensionerManager(
        IDimensionerSerialPortProvider dimensionerSerialPortProvider,
        ILogger logger)
    {
        var dimensionerManager =
            new DimensionerManager(dimensionerSerialPortProvider,
                logger);

        return dimensionerManager;
    }


    /// <summary>
    /// RunRealDemoAsync passes in the same provider instance that dimensionerManager was built
    /// with.
    /// </summary>
    public static ITripletDimensionerManager ResolveTripletDimensionerManager(
        IDimensionerSerialPortProvider dimensionerSerialPortProvider,
        IDimensionerManager dimensionerManager,
        ILogger logger)
    {
        var tripletDimensionerManager =
            new TripletDimensionerManager(dimensionerSerialPortProvider,
                dimensionerManager,
                logger);

        return tripletDimensionerManager;
    }
}

public static class Program
{
    /// <summary>
    /// Order matters here. The current directory is set before configuration is built, and the menu
    /// choice is taken before any device object is created. The using declarations keep the model
    /// provider and key device alive until the awaited runner finishes.
    /// </summary>
    public static async Task Main(string[] args)
    {
        Console.Clear();

        ConfigureCurrentDirectory();


        var configuration = AppConfigurationBuilder.BuildConfiguration();

        var presentationOptions = configuration
            .GetSection(PresentationOptions.SectionName)
            .GetOptional<PresentationOptions>();

        var containerOptions = configuration
            .GetSection(ContainerOptions.SectionName)
            .GetOptional<ContainerOptions>();


        // Only an explicit false selects the mock path; any other value runs against real devices.
        var shouldRunMockDemo =
            OperatingSystemHelper.IsRunningOnRealHardware is false;

        Console.WriteLine(
            shouldRunMockDemo
                ? "Using *mock* 4D Scale"
                : "Using *real* 4D Scale");
        Console.WriteLine();


        // Keys are upper-case letters, matching the parser below, which upper-cases the first
        // input character before the lookup.
        var options = new Dictionary<char, TestAppOption>
        {
            ['C'] = TestAppOption.Calibrate,
            ['D'] = TestAppOption.Demo
        };

        foreach (var (key, option) in options)
        {
            Console.WriteLine($"  [{key}] {option}");
        }

        Console.WriteLine();


        // Only the first character counts: "d" or "demo" give Demo, and "c" gives Calibrate. Null
        // input, empty input (FirstOrDefault gives the default char) and any other letter map to
        // null, meaning no valid choice.
        var choice = ConsoleAppHelper.AskUser<TestAppOption>(
            "What would you like to do?",
            options.Values,
            input =>
                input is not null &&
                options.TryGetValue(char.ToUpper(input.FirstOrDefault()),
                    out var selectedOption)
                    ? selectedOption
                    : (TestAppOption?)null);


        // Resolved after the menu, so an unsupported operating system throws only once a choice
        // has been made.
        var machineIdProvider =
            PoorMansDependencyInjection.ResolveMachineIdProvider();


        // Both objects are disposed when Main returns, which is after the awaited runner below has
        // completed.
        using var deviceModelProvider =
            new DeviceModelProvider(configuration);
        // This is a separate device instance from the one ReadHardwareKey created and disposed
        // while configuration was being built.
        using var hardwareKeyDevice =
            PoorMansDependencyInjection.ResolveHardwareKeyDevice(
                configuration);


        if (shouldRunMockDemo)
        {
            await RunMockDemoAsync(choice, configuration,
                containerOptions, machineIdProvider,
                deviceModelProvider, hardwareKeyDevice);
        }
        else
        {
            await RunRealDemoAsync(choice, configuration,
                containerOptions, machineIdProvider,
                deviceModelProvider, hardwareKeyDevice);
        }
    }


    /// <summary>
    /// The mock path reads only the USB and UART V2 scale sections; no dimensioner or HID services
    /// are built here.
    /// </summary>
    public static async Task RunMockDemoAsync(
        TestAppOption choice,
        IConfiguration configuration,
        ContainerOptions containerOptions,
        IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice)
    {
        var optionsUsbV2Options = configuration
            .GetSection(UsbScaleV2Options.SectionName)
            .GetOptional<UsbScaleV2Options>();

        var optionsUartV2Options = configuration
            .GetSection(UartScaleV2Options.SectionName)
            .GetOptional<UartScaleV2Options>();


        // The switch calls the chosen RunAsync and keeps its task, which is awaited below. An
        // unknown choice throws before either runner starts.
        var handledChoice = choice switch
        {
            TestAppOption.Calibrate =>
                Calibrations.MockDeviceCalibration.RunAsync(machineIdProvider,
                    deviceModelProvider, hardwareKeyDevice),
            TestAppOption.Demo =>
                Demos.MockDeviceDemo.RunAsync(machineIdProvider,
                    deviceModelProvider, hardwareKeyDevice, containerOptions,
                    optionsUsbV2Options, optionsUartV2Options),
            _ => throw new NotSupportedException()
        };

        await handledChoice;
    }

    /// <summary>
    /// Every option section is read before the choice is examined, so a Calibrate run also goes
    /// through both GetRequired reads (laser dimensioner and supported HID scales).
    /// </summary>
    public static async Task RunRealDemoAsync(
        TestAppOption choice,
        IConfiguration configuration,
        ContainerOptions containerOptions,
        IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice)
    {
        var optionsKernV1Options = configuration
            .GetSection(KernScaleV1Options.SectionName)
            .GetOptional<KernScaleV1Options>();

        var optionsAdsV2Options = configuration
            .GetSection(AdsScaleV2Options.SectionName)
            .GetOptional<AdsScaleV2Options>();

        var optionsUsbV2Options = configuration
            .GetSection(UsbScaleV2Options.SectionName)
            .GetOptional<UsbScaleV2Options>();

        var optionsUartV2Options = configuration
            .GetSection(UartScaleV2Options.SectionName)
            .GetOptional<UartScaleV2Options>();

        var optionsLaserV1Options = configuration
            .GetSection(LaserDimensionerV1Options.SectionName)
            .GetRequired<LaserDimensionerV1Options>();

        var optionsDewaltV1Options = configuration
            .GetSection(DewaltDimensionerV1Options.SectionName)
            .GetOptional<DewaltDimensionerV1Options>();

        var optionsJrtV1Options = configuration
            .GetSection(JrtDimensionerV1Options.SectionName)
            .GetOptional<JrtDimensionerV1Options>();

        var optionsInfraredPackageDetectorV1Options = configuration
            .GetSection(InfraredPackageDetectorV1Options.SectionName)
            .GetOptional<InfraredPackageDetectorV1Options>();


        var supportedHidScalesOptions = configuration
            .GetSection(SupportedHidScalesOptions.SectionName)
            .GetRequired<SupportedHidScalesOptions>();

        var supportedHidScales =
            supportedHidScalesOptions.ExtractSupportedHidScales();


        // Reads the key again from the device passed in. A null key leaves the dimensioner kind
        // null through the null-conditional access.
        var currentHardwareKey = hardwareKeyDevice.ReadHardwareKey();

        var currentDimensionerKind =
            currentHardwareKey?.DimensionerKind;


        switch (choice)
        {
            case TestAppOption.Calibrate:
                // Calibration receives only the dimensioner option sections; none of the HID,
                // serial or dimensioner services from the Demo case are built.
                await Calibrations.RealDeviceCalibration.RunAsync(
                    machineIdProvider, deviceModelProvider,
                    hardwareKeyDevice,
                    optionsLaserV1Options, optionsDewaltV1Options,
                    optionsJrtV1Options);
                break;

            case TestAppOption.Demo:
            {
                var hidSharpHidEnumeratorService =
                    PoorMansDependencyInjection
                        .ResolveHidSharpHidEnumeratorService();

                var bashCommandService =
                    PoorMansDependencyInjection.ResolveBashCommandService();

                var hidStreamProvider =
                    PoorMansDependencyInjection.ResolveHidStreamProvider(
                        hidSharpHidEnumeratorService,
                        bashCommandService);

                var hidScaleStreamInspector =
                    PoorMansDependencyInjection
                        .ResolveHidScaleStreamInspector();

                var pennsylvaniaScaleSerialPortProvider =
                    PoorMansDependencyInjection
                        .ResolvePennsylvaniaScaleSerialPortProvider();

                var serialDeviceEnumerationService =
                    PoorMansDependencyInjection
                        .ResolveSerialDeviceEnumerationService();

                // A single logger instance is shared by every dimensioner service built in this
                // case.
                var logger = PoorMansDependencyInjection.ResolveLogger();

                // Only the two external dimensioner kinds get a serial port provider; any other
                // kind, or a missing hardware key, gives null.
                var dimensionerSerialPortProvider =
                    currentDimensionerKind switch
                    {
                        DimensionerKind.EXTERNAL_DeWalt =>
                            PoorMansDependencyInjection
                                .ResolveDewaltDimensionerSerialPortProvider(
                                    serialDeviceEnumerationService,
                                    logger),
                        DimensionerKind.EXTERNAL_JRT =>
                            PoorMansDependencyInjection
                                .ResolveJrtDimensionerSerialPortProvider(
                                    serialDeviceEnumerationService,
                                    logger),
                        _ => null
                    };

                // Without a provider, no manager is built. For example, a key with another
                // dimensioner kind leaves the provider null, so the manager is null and the
                // triplet manager below is null too. The demo then receives a null
                // tripletDimensionerManager.
                var dimensionerManager = dimensionerSerialPortProvider is null
                    ? null
                    : PoorMansDependencyInjection.ResolveDimensionerManager(
                        dimensionerSerialPortProvider,
                        logger);

                var tripletDimensionerManager =
                    dimensionerSerialPortProvider is null
                    || dimensionerManager is null
                        ? null
                        : PoorMansDependencyInjection
                            .ResolveTripletDimensionerManager(
                                dimensionerSerialPortProvider,
                                dimensionerManager,
                                logger);


                // The braces around this case scope the using declaration to it, so the USB
                // enumerator is disposed when the case block ends, after the demo has been
                // awaited.
                using var usbEnumeratorService =
                    PoorMansDependencyInjection.ResolveUsbEnumeratorService();


                await Demos.RealDeviceDemo.RunAsync(
                    machineIdProvider, deviceModelProvider,
                    hardwareKeyDevice,
                    containerOptions,
                    optionsKernV1Options,
                    optionsAdsV2Options,
                    optionsUsbV2Options,
                    optionsUartV2Options,
                    optionsLaserV1Options,
                    optionsInfraredPackageDetectorV1Options,
                    hidSharpHidEnumeratorService, usbEnumeratorService,
                    hidStreamProvider, hidScaleStreamInspector,
                    supportedHidScales,
                    pennsylvaniaScaleSerialPortProvider,
                    tripletDimensionerManager,
                    optionsDewaltV1Options, optionsJrtV1Options);
                break;
            }

            // Any value other than the two menu options throws here.
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Sets the process-wide current directory, so relative paths used later resolve against the
    /// content root. Main calls this before building configuration.
    /// </summary>
    public static void ConfigureCurrentDirectory()
    {
        var pathToContentRoot =
            AppConfigurationBuilder.ResolvePathToContentRoot();

        Environment.CurrentDirectory = pathToContentRoot;
    }
}
