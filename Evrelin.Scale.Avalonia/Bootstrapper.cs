/*
 * Fills a Splat service registry at startup, choosing implementations from the detected operating
 * system and from the dimensioner kind found in the hardware key read out of configuration.
 * Register is the only entry point. It runs eight private steps in a fixed order: GPIO, machine
 * id, hardware key device, providers, options, mappers, view models, then services. In the options
 * step each configuration section is bound once into a local value, which is then registered as
 * read-only options, as writable options saved to one of two JSON files, or both. The providers
 * step and the services step each read the hardware key again, and both react to the same two
 * dimensioner kinds, so their registrations line up.
 */
using Avalonia.Controls;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Evrelin.Scale.ApiClient.Contracts;
using Evrelin.Scale.ApiClient.Implementation;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Mapping;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Views;
using Evrelin.Scale.Common.Configuration;
using Evrelin.Scale.Common.Contracts;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Common.Providers;
using Evrelin.Scale.Common.Services;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Models;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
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
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Mock.Providers;
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Linux.Providers;
using Evrelin.Scale.Network.RaspberryPi.Implementation;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Contracts;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Options.Providers;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Contracts;
using Evrelin.Scale.Services.Implementation;
using Evrelin.Scale.Services.Models;
using Evrelin.Scale.Services.Providers;
using Splat;
using System;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace Evrelin.Scale.Avalonia;

/// <summary>
/// Holds no state of its own; every effect of a call lands in the registry passed to Register.
/// </summary>
public static class Bootstrapper
{
    /// <summary>
    /// The order of the steps matters: the machine-id step throws for any operating system it does
    /// not know, so on such a platform no options, view models or services are registered at all.
    /// </summary>
    public static void Register(
        IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver,
        IConfiguration configuration)
    {
        RegisterGpioController(services, resolver);

        RegisterMachineIdProvider(services, resolver);

        RegisterHardwareKeyDevice(services, resolver);

        RegisterProviders(services, resolver, configuration);

        RegisterOptions(services, resolver, configuration);

        RegisterMappers(services, resolver);

        RegisterViewModels(services, resolver);

        RegisterServices(services, resolver, configuration);
    }

    private static void RegisterGpioController(
        IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver)
    {
        // Only a Raspberry Pi gets a GpioController registration, so on other platforms the
        // registry holds no GPIO controller for any consumer to resolve.
        if (OperatingSystemHelper.IsRunningOnRaspberryPi)
        {
            services.RegisterSingleton(resolver, r => new System.Device.Gpio.GpioController());
        }
    }

    private static void RegisterMachineIdProvider(
        IMutableDependencyResolver services, 
        IReadonlyDependencyResolver resolver)
    {
        // Exactly one machine-id provider is chosen per platform, and the Windows one comes from
        // the Mock.Providers namespace.
        switch (OperatingSystemHelper.OperatingSystem)
        {
            case Evrelin.Scale.Enums.KnownOperatingSystem.Raspbian:
                services.RegisterSingleton<IMachineIdProvider, CpuSerialNumberBasedMachineIdProvider>(resolver);
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Linux:
                services.RegisterSingleton<IMachineIdProvider, FileMachineIdProvider>(resolver);
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Windows:
                services.RegisterSingleton<IMachineIdProvider, Mock.Providers.WindowsNetbiosMachineIdProvider>(resolver);
                break;

            default:
                // This catches Unknown and any other enum value. It is the first step in Register
                // that can fail, so an unsupported platform stops the whole registration here.
                throw new NotSupportedException("Unknown operating system detected while trying to " +
                    "determine Machine ID provider to register!");
        }
    }

    private static void RegisterHardwareKeyDevice(
        IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver)
    {
        // The file model can be null, as the ?? below shows, and then the software model is used.
        // Both are resolved now, at registration time, so the software model is computed even when
        // a file model exists.
        var fileModel = FileKeyProvider.TryResolveModel();
        var mockModel = SoftwareKeyProvider.ResolveModel();
        // The lambda captures the two values already computed above, so the singleton sees the
        // models as they were during registration, not as they are on later reads.
        services.RegisterSingleton<IHardwareKeyDevice>(resolver, r => new MockHardwareKeyDevice(fileModel ?? mockModel));
    }

    private static void RegisterProviders(
        IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver,
        IConfiguration configuration)
    {
        services.RegisterSingleton<IDeviceModelProvider, DeviceModelProvider>(resolver);

        services.RegisterSingleton<IAppContentRootProvider, AppContentRootProvider>(resolver);

        // The hardware key may be null. The ?. below then makes the switch value null, which falls
        // to default, and no dimensioner serial port provider is registered.
        var hardwareKey = PoorMansDependencyInjection.ReadHardwareKey(configuration);

        // Only the DeWalt and JRT kinds get a serial port provider. The same two kinds decide
        // whether the dimensioner managers are registered in RegisterServices.
        switch (hardwareKey?.DimensionerKind)
        {
            case Evrelin.Scale.Enums.DimensionerKind.EXTERNAL_DeWalt:
                services.RegisterSingleton<IDimensionerSerialPortProvider, DewaltDimensionerSerialPortProvider>(resolver);
                break;
            case Evrelin.Scale.Enums.DimensionerKind.EXTERNAL_JRT:
                services.RegisterSingleton<IDimensionerSerialPortProvider, JrtDimensionerSerialPortProvider>(resolver);
                break;
            default:
                break;
        }

        // Registered on every platform and for every dimensioner kind.
        services.RegisterSingleton<IDimensionalFactorValueProvider, DimensionalFactorValueProvider>(resolver);

        // This switch has no default. Raspbian and Linux get the same Linux Wi-Fi scripts
        // provider, while Windows and Unknown pass through with no Wi-Fi provider and no
        // exception.
        switch (OperatingSystemHelper.OperatingSystem)
        {
            case Evrelin.Scale.Enums.KnownOperatingSystem.Raspbian:
                services.RegisterSingleton<IWifiScriptsProvider, Network.Linux.Providers.LinuxWifiScriptsProvider>(resolver);
                break;
            case Evrelin.Scale.Enums.KnownOperatingSystem.Linux:
                services.RegisterSingleton<IWifiScriptsProvider, Network.Linux.Providers.LinuxWifiScriptsProvider>(resolver);
                break;
        }
    }

    private static void RegisterOptions(
        IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver,
        IConfiguration configuration)
    {
        // The content root is resolved once, here. The file provider is created lazily, so
        // PhysicalFileProvider, which rejects a relative root path, would only fail on the first
        // resolve, not during registration.
        var avaloniaContentRoot = AppConfigurationBuilder.ResolvePathToContentRoot();
        services.RegisterLazySingleton<IFileProvider>(() => new PhysicalFileProvider(avaloniaContentRoot));

        // Registering the configuration as a constant hands every consumer this same instance.
        services.RegisterConstant(configuration);

        // Presentation options
        var presentationSection = configuration.GetSection(PresentationOptions.SectionName);
        // Results bound with GetOptional serve as baselines, and most of them feed both a writable
        // and a read-only registration below. Results bound with GetRequired only ever reach
        // ConfigureReadOnlyOptions.
        var presentationBaseline = presentationSection.GetOptional<PresentationOptions>();

        // Timer options
        var timerSection = configuration.GetSection(TimerOptions.SectionName);
        var timerOptionsBaseline = timerSection.GetOptional<TimerOptions>();

        // App integration
        var appIntegrationSection = configuration.GetSection(AppIntegrationOptions.SectionName);
        var appIntegrationBaseline = appIntegrationSection.GetOptional<AppIntegrationOptions>();

        // Container options
        var containerSection = configuration.GetSection(ContainerOptions.SectionName);
        var containerOptionsBaseline = containerSection.GetOptional<ContainerOptions>();

        // Throttling options (no write-back support).
        var throttlingSection = configuration.GetSection(ThrottlingOptions.SectionName);
        // Throttling only ever gets a read-only registration further down, never a writable one.
        var throttlingOptions = throttlingSection.GetRequired<ThrottlingOptions>();

        // Updates options
        var updateSection = configuration.GetSection(UpdateOptions.SectionName);
        // Update options are bound here but registered only near the end of this method, next to
        // ApiOptions.
        var updateOptions = updateSection.GetRequired<UpdateOptions>();

        #region Hardware specific providers

        #region KERN

        // The KERN, ADS, USB and UART scale baselines are each used twice: once as writable
        // options saved to the hardware calibration file, and once as read-only options.
        var kernSection = configuration.GetSection(KernScaleV1Options.SectionName);
        var kernBaseline = kernSection.GetOptional<KernScaleV1Options>();

        #endregion

        #region ADS

        var adsSection = configuration.GetSection(AdsScaleV2Options.SectionName);
        var adsBaseline = adsSection.GetOptional<AdsScaleV2Options>();

        #endregion

        #region USB

        var usbSection = configuration.GetSection(UsbScaleV2Options.SectionName);
        var usbBaseline = usbSection.GetOptional<UsbScaleV2Options>();

        #endregion

        #region UART

        var uartSection = configuration.GetSection(UartScaleV2Options.SectionName);
        var uartBaseline = uartSection.GetOptional<UartScaleV2Options>();

        #endregion

        #region ULTRASONIC

        var ultrasonicSection = configuration.GetSection(UltrasonicDimensionerV1Options.SectionName);
        // Ultrasonic and laser dimensioner options are bound with GetRequired and only get a
        // read-only registration.
        var ultrasonicOptions = ultrasonicSection.GetRequired<UltrasonicDimensionerV1Options>();

        #endregion

        #region LASER

        var laserSection = configuration.GetSection(LaserDimensionerV1Options.SectionName);
        var laserOptions = laserSection.GetRequired<LaserDimensionerV1Options>();

        #endregion

        #region DEWALT

        var dewaltSection = configuration.GetSection(DewaltDimensionerV1Options.SectionName);
        // The DeWalt and JRT baselines are bound whatever the hardware key says, even though the
        // serial port providers and managers are registered only for their matching kind.
        var dewaltBaseline = dewaltSection.GetOptional<DewaltDimensionerV1Options>();

        #endregion

        #region JRT

        var jrtSection = configuration.GetSection(JrtDimensionerV1Options.SectionName);
        var jrtBaseline = jrtSection.GetOptional<JrtDimensionerV1Options>();

        #endregion

        #region IR

        var irSection = configuration.GetSection(InfraredPackageDetectorV1Options.SectionName);
        // The infrared and NFC options are bound with GetOptional but, unlike the scale baselines,
        // only get a read-only registration.
        var irOptions = irSection.GetOptional<InfraredPackageDetectorV1Options>();

        #endregion

        #region NFC

        var nfcSection = configuration.GetSection(NfcV1Options.SectionName);
        var nfcOptions = nfcSection.GetOptional<NfcV1Options>();

        #endregion

        #region USB-Key

        var key48Section = configuration.GetSection(Key48Options.SectionName);
        // The Key48 and HID scale options are bound with GetRequired and only get a read-only
        // registration.
        var key48Options = key48Section.GetRequired<Key48Options>();

        #endregion

        #region HID Scales

        var hidScalesSection = configuration.GetSection(SupportedHidScalesOptions.SectionName);
        var hidScalesOptions = hidScalesSection.GetRequired<SupportedHidScalesOptions>();

        #endregion

        #endregion

        #region Read-only providers using IOptions<T>

        // Container options appear here as read-only and again below as writable options saved to
        // the hardware calibration file. Both registrations come from the same baseline.
        services.ConfigureReadOnlyOptions(resolver, containerOptionsBaseline);
        services.ConfigureReadOnlyOptions(resolver, throttlingOptions);

        #endregion

        #region Read-write providers using IWritableOptions<T>

        // Presentation, timer and app integration options are saved to appsettings.User.json.
        // Container options and the four scale calibrations are saved to
        // appsettings.HardwareCalibration.json. The projection lists seven presentation
        // properties, and it is static, so it cannot capture locals.
        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: presentationSection,
            baseline: presentationBaseline,
            file: "appsettings.User.json",
            onWriteOptions: static options => new
            {
                options.WeightUnit,
                options.DimensionUnit,
                options.DimensionalFactor,
                options.NormalizeReadings,
                options.SelectedFilter,
                options.SelectedMeasurementFilter,
                options.AutoSubmit,
            });

        // Timer options pass null instead of a projection lambda. Container options do the same
        // below.
        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: timerSection,
            baseline: timerOptionsBaseline,
            file: "appsettings.User.json",
            onWriteOptions: null);

        // For app integration, the projection takes only the two flags that choose app integration
        // and the Pennsylvania scale.
        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: appIntegrationSection,
            baseline: appIntegrationBaseline,
            file: "appsettings.User.json",
            onWriteOptions: static options => new
            {
                options.UseAppIntegration,
                options.UsePennsylvaniaScale,
            });

        // This targets the hardware calibration file, not the user file, so container settings are
        // kept with the scale calibration values.
        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: containerSection,
            baseline: containerOptionsBaseline,
            file: "appsettings.HardwareCalibration.json",
            onWriteOptions: null);

        #region KERN

        // Each of the four scale calibrations projects only RawBaseWeight, so that one property is
        // what the lambda hands on for the calibration file.
        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: kernSection,
            baseline: kernBaseline,
            file: "appsettings.HardwareCalibration.json",
            onWriteOptions: static options => new
            {
                options.RawBaseWeight,
            });

        #endregion

        #region ADS

        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: adsSection,
            baseline: adsBaseline,
            file: "appsettings.HardwareCalibration.json",
            onWriteOptions: static options => new
            {
                options.RawBaseWeight,
            });

        #endregion

        #region USB

        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: usbSection,
            baseline: usbBaseline,
            file: "appsettings.HardwareCalibration.json",
            onWriteOptions: static options => new
            {
                options.RawBaseWeight,
            });

        #endregion

        #region UART

        services.ConfigureUserWritableOptions(
            resolver: resolver,
            configuration: configuration,
            section: uartSection,
            baseline: uartBaseline,
            file: "appsettings.HardwareCalibration.json",
            onWriteOptions: static options => new
            {
                options.RawBaseWeight,
            });

        #endregion

        #endregion

        #region Read-only providers using IOptions<T>

        #region KERN

        // These read-only registrations reuse the same baselines that were given to the writable
        // registrations above for KERN, ADS, USB and UART.
        services.ConfigureReadOnlyOptions(resolver, kernBaseline);

        #endregion

        #region ADS

        services.ConfigureReadOnlyOptions(resolver, adsBaseline);

        #endregion

        #region USB

        services.ConfigureReadOnlyOptions(resolver, usbBaseline);

        #endregion

        #region UART

        services.ConfigureReadOnlyOptions(resolver, uartBaseline);

        #endregion

        #region ULTRASONIC

        services.ConfigureReadOnlyOptions(resolver, ultrasonicOptions);

        #endregion

        #region LASER

        services.ConfigureReadOnlyOptions(resolver, laserOptions);

        #endregion

        #region DEWALT

        // The DeWalt and JRT read-only options are registered for every hardware key, even when no
        // matching dimensioner manager exists.
        services.ConfigureReadOnlyOptions(resolver, dewaltBaseline);

        #endregion

        #region JRT

        services.ConfigureReadOnlyOptions(resolver, jrtBaseline);

        #endregion

        #region IR

        services.ConfigureReadOnlyOptions(resolver, irOptions);

        #endregion

        #region NFC

        services.ConfigureReadOnlyOptions(resolver, nfcOptions);

        #endregion

        #region USB-Key

        services.ConfigureReadOnlyOptions(resolver, key48Options);

        #endregion

        #region Update
        
        services.ConfigureReadOnlyOptions(resolver, updateOptions);
        // ApiOptions is the only section bound inline, with no local variable, and it uses
        // GetRequired like the update options.
        services.ConfigureReadOnlyOptions(resolver, configuration.GetSection(ApiOptions.SectionName).GetRequired<ApiOptions>());

        #endregion

        #region HID Scales

        services.ConfigureReadOnlyOptions(resolver, hidScalesOptions);
        
        #endregion

        #endregion
    }

    private static void RegisterMappers(IMutableDependencyResolver services, IReadonlyDependencyResolver resolver)
    {
        // The single mapper is registered as a singleton, unlike the view models and services,
        // which are registered as scoped.
        services.RegisterSingleton<IDataContextMapper, DataContextMapper>(resolver);
    }

    private static void RegisterViewModels(IMutableDependencyResolver services, IReadonlyDependencyResolver resolver)
    {
        // Fourteen window view models are registered by concrete type, with no interface, so
        // consumers must ask for the class itself.
        services.RegisterScoped<MainWindowViewModel>(resolver);
        services.RegisterScoped<QrCodeWindowViewModel>(resolver);
        services.RegisterScoped<CalibrateDevicesWindowViewModel>(resolver);
        services.RegisterScoped<LogWindowViewModel>(resolver);
        services.RegisterScoped<SettingsWindowViewModel>(resolver);
        services.RegisterScoped<SubscribersWindowViewModel>(resolver);
        services.RegisterScoped<NetworkingWindowViewModel>(resolver);
        services.RegisterScoped<NetworkingPasswordPromptWindowViewModel>(resolver);
        services.RegisterScoped<SystemNetworkingWindowViewModel>(resolver);
        services.RegisterScoped<InactivityPromptWindowViewModel>(resolver);
        services.RegisterScoped<OrderPackagesWindowViewModel>(resolver);
        services.RegisterScoped<ProductsWindowViewModel>(resolver);
        services.RegisterScoped<ErrorPromptWindowViewModel>(resolver);
        services.RegisterScoped<NotActivatedWindowViewModel>(resolver);
    }

    private static void RegisterServices(
        IMutableDependencyResolver services,
        IReadonlyDependencyResolver resolver,
        IConfiguration configuration)
    {
        // Register calibration services.
        services.RegisterScoped<IMockDeviceCalibrationService, MockDeviceCalibrationService>(resolver);
        // Both the mock and the real calibration service are registered on every platform, leaving
        // the choice between them to their consumers.
        services.RegisterScoped<IRealDeviceCalibrationService, RealDeviceCalibrationService>(resolver);

        // Providers.
        services.RegisterScoped<IHidSharpHidEnumeratorService, HidSharpHidEnumeratorService>(resolver);
        // The HID, USB and Pennsylvania scale port providers are registered on every platform,
        // before the platform switch.
        services.RegisterScoped<IUsbEnumeratorService, UsbEnumeratorService>(resolver);
        services.RegisterScoped<IPennsylvaniaScaleSerialPortProvider, PennsylvaniaScaleSerialPortProvider>(resolver);

        // Loggers.
        services.RegisterScoped<Microsoft.Extensions.Logging.ILogger, Evrelin.Scale.External.Dimensioner.Core.Logging.DebugLogger>(resolver);

        // Platform-specific implementations.
        switch (OperatingSystemHelper.OperatingSystem)
        {
            // Raspbian and Linux get the same Bash-based set, including IBashCommandService.
            // Windows uses the HidSharp stream provider and null network and keyboard services,
            // and registers no IBashCommandService.
            case Evrelin.Scale.Enums.KnownOperatingSystem.Raspbian:
                services.RegisterScoped<IBashCommandService, BashCommandService>(resolver);

                services.RegisterScoped<IHidStreamProvider, BashHidStreamProvider>(resolver);
                services.RegisterScoped<INetworkConfigService, BashNetworkConfigService>(resolver);
                services.RegisterScoped<IKeyboardInterfaceService, BashKeyboardInterfaceService>(resolver);

                services.RegisterScoped<ISerialDeviceEnumerationService, BashSerialDeviceEnumerationService>(resolver);
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Linux:
                services.RegisterScoped<IBashCommandService, BashCommandService>(resolver);

                services.RegisterScoped<IHidStreamProvider, BashHidStreamProvider>(resolver);
                services.RegisterScoped<INetworkConfigService, BashNetworkConfigService>(resolver);
                services.RegisterScoped<IKeyboardInterfaceService, BashKeyboardInterfaceService>(resolver);

                services.RegisterScoped<ISerialDeviceEnumerationService, BashSerialDeviceEnumerationService>(resolver);
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Windows:
                services.RegisterScoped<IHidStreamProvider, HidSharpHidStreamProvider>(resolver);
                services.RegisterScoped<INetworkConfigService, NullNetworkConfigService>(resolver);
                services.RegisterScoped<IKeyboardInterfaceService, NullKeyboardInterfaceService>(resolver);

                services.RegisterScoped<ISerialDeviceEnumerationService, SerialPortStreamSerialDeviceEnumerationService>(resolver);
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Unknown:
                // Given the same detected value, Register has already thrown for Unknown in the
                // machine-id step, so this branch is only reached when RegisterServices runs on
                // such a platform some other way.
                throw new Exception($"Unsupported platform {OperatingSystemHelper.OperatingSystem}");
        }

        // The HID scale stream inspector is registered after the switch, on every platform, on top
        // of whichever IHidStreamProvider the switch chose.
        services.RegisterScoped<IHidScaleStreamInspector, HidScaleStreamInspector>(resolver);

        // Dimension factory.
        var hardwareKey = PoorMansDependencyInjection.ReadHardwareKey(configuration);

        // The hardware key is read again here. DeWalt and JRT share one branch that registers both
        // managers, matching the serial port providers from RegisterProviders. A null key or any
        // other kind registers no dimensioner manager.
        switch (hardwareKey?.DimensionerKind)
        {
            case Evrelin.Scale.Enums.DimensionerKind.EXTERNAL_DeWalt:
            case Evrelin.Scale.Enums.DimensionerKind.EXTERNAL_JRT:
                services.RegisterScoped<IDimensionerManager, DimensionerManager>(resolver);
                services.RegisterScoped<ITripletDimensionerManager, TripletDimensionerManager>(resolver);
                break;
            default:
                break;
        }

        // This uses Splat's own factory overload, not the resolver-based helpers. The factory runs
        // on each resolve, so every consumer gets a new HttpClient.
        services.Register(() => new HttpClient(), typeof(HttpClient));

        services.RegisterScoped<IDownloadService, DownloadService>(resolver);

        // The CDN client is registered for the CdnApiRelease type, the same type argument the
        // update services below use.
        services.RegisterScoped<IEvnoLiaAppsApiClient<CdnApiRelease>, SellerHardwareCdnApiClient>(resolver);

        services.RegisterScoped<IScale4DApiClient, Scale4DApiClient>(resolver);

        // DeviceResetService is shared by all supported platforms, while the power-off and update
        // services differ. Windows gets a mock update service, and Linux and Raspbian get the real
        // one.
        switch (OperatingSystemHelper.OperatingSystem)
        {
            case Evrelin.Scale.Enums.KnownOperatingSystem.Raspbian:
            case Evrelin.Scale.Enums.KnownOperatingSystem.Linux:
                {
                    services.RegisterScoped<IDeviceResetService, DeviceResetService>(resolver);
                    services.RegisterScoped<IDevicePowerOffService, Evrelin.Scale.Common.Linux.Services.GuiNixPowerOffService>(resolver);
                    services.RegisterScoped<IDeviceUpdateService<CdnApiRelease>, DeviceUpdateService<CdnApiRelease>>(resolver);
                }
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Windows:
                {
                    services.RegisterScoped<IDeviceResetService, DeviceResetService>(resolver);
                    services.RegisterScoped<IDevicePowerOffService, Evrelin.Scale.Common.Windows.Services.CliWinPowerOffService>(resolver);
                    services.RegisterScoped<IDeviceUpdateService<CdnApiRelease>, MockUpdateService<CdnApiRelease>>(resolver);
                }
                break;

            case Evrelin.Scale.Enums.KnownOperatingSystem.Unknown:
                // This switch, like the earlier service switch, throws only for Unknown, so any
                // other unlisted value would pass with no reset, power-off or update service.
                throw new Exception($"Unsupported platform {OperatingSystemHelper.OperatingSystem}");
        }
    }
}
