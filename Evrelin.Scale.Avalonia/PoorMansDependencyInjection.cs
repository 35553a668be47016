/*
 * Static factory methods build the platform-specific services the app needs, branching on the
 * detected operating system or on the dimensioner kind in the hardware key. ReadHardwareKey and
 * TryResolveMachineIdProvider turn most failures into null so callers can carry on. The exception
 * is a corrupt hardware key, which is rethrown with a hex-formatted message.
 * ResolveTripletDimensionerManager chains the private resolvers into one manager. It creates a
 * single logger and passes it to the serial port provider, the dimensioner manager and the final
 * manager.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Evrelin.Scale.Avalonia.Mapping;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Common.Providers;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Exceptions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Core.Logging;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;
using Evrelin.Scale.External.Dimensioner.RaspberryPi.Implementations;
using Evrelin.Scale.External.Dimensioner.Windows.Implementations;
using Evrelin.Scale.Linux.Providers;
using Evrelin.Scale.Mock.Devices;
using Evrelin.Scale.Mock.Providers;
using Evrelin.Scale.Services.Providers;

namespace Evrelin.Scale.Avalonia;

/// <summary>
/// Stop-gap implementation of IoC, isolating the resolution of platform-specific implementations.
/// </summary>
public static class PoorMansDependencyInjection
{
    public static IDataContextMapper ResolveDataContextMapper()
    {
        return new DataContextMapper();
    }
    
    /// <summary>
    /// Raspbian is matched as its own case, separate from Linux, and Mac reuses the NetBIOS
    /// provider used for Windows. An undetected OS (null) or any other value throws
    /// NotSupportedException.
    /// </summary>
    public static IMachineIdProvider ResolveMachineIdProvider()
    {
        var operatingSystem = OperatingSystemHelper.OperatingSystem;

        return operatingSystem switch
        {
            KnownOperatingSystem.Raspbian => new CpuSerialNumberBasedMachineIdProvider(),
            KnownOperatingSystem.Linux => new FileMachineIdProvider(),
            KnownOperatingSystem.Windows => new WindowsNetbiosMachineIdProvider(),
            KnownOperatingSystem.Mac => new WindowsNetbiosMachineIdProvider(),
            null => throw new NotSupportedException("Unknown operating system detected while trying to determine Machine ID provider!"),
            _ => throw new NotSupportedException($"Unexpected operating system {operatingSystem} while trying to determine Machine ID provider!")
        };
    }

    /// <summary>
    /// Catches every exception, including the NotSupportedException for an unknown OS, and returns
    /// null instead. This suits callers such as crash reporting that must not fail again.
    /// </summary>
    public static IMachineIdProvider? TryResolveMachineIdProvider()
    {
        try
        {
            return ResolveMachineIdProvider();
        }
        catch
        {
            return null;
        }
    }

    public static IHardwareKeyDevice ResolveHardwareKeyDevice(IConfiguration? configuration)
    {
        // A key from file takes precedence. The software key is always resolved too, but it is
        // only used when the file lookup returns null.
        var fileKeyProvider = FileKeyProvider.TryResolveModel();
        
        var softwareKeyProvider = SoftwareKeyProvider.ResolveModel();
        
        return new MockHardwareKeyDevice(fileKeyProvider ?? softwareKeyProvider);
    }

    public static HardwareKey? ReadHardwareKey(IConfiguration? configuration)
    {
        try
        {
            // The device is disposed after the single read, whether the read succeeds or throws.
            using var hardwareKeyDevice = ResolveHardwareKeyDevice(configuration);
            
            return hardwareKeyDevice.ReadHardwareKey();
        }
        catch (InvalidHardwareKeyException exception)
        {
            // The raw key is formatted as eight uppercase hex digits, and the original exception
            // is kept as the inner exception.
            throw new InvalidHardwareKeyException(
                exception.RawHardwareKey,
                $"Detected possibly corrupt hardware key '{exception.RawHardwareKey:X8}'!",
                exception);
        }
        catch (InvalidOperationException)
        {
            // InvalidOperationException and every other exception, apart from
            // InvalidHardwareKeyException, yield null, meaning no key was read.
            return null;
        }
        catch (Exception)
        { 
            return null;
        }
    }

    /// <summary>
    /// The hardware key must name a supported dimensioner kind; a null key or any other kind makes
    /// the serial port provider step throw NotSupportedException.
    /// </summary>
    public static ITripletDimensionerManager ResolveTripletDimensionerManager(
        HardwareKey? hardwareKey)
    {
        var logger = ResolveLogger();
        
        var dimensionerSerialPortProvider = ResolveDimensionerSerialPortProvider(
            ResolveSerialDeviceEnumerationService(), logger, hardwareKey);
        
        var dimensionerManager = ResolveDimensionerManager(dimensionerSerialPortProvider, logger);

        return new TripletDimensionerManager(
            dimensionerSerialPortProvider,
            dimensionerManager,
            logger);
    }

    private static ISerialDeviceEnumerationService ResolveSerialDeviceEnumerationService()
    {
        var operatingSystem = OperatingSystemHelper.OperatingSystem; 
             
        // Every known OS except Windows enumerates serial devices through the bash-based service.
        return operatingSystem switch
        {
            KnownOperatingSystem.Raspbian => new BashSerialDeviceEnumerationService(),
            KnownOperatingSystem.Linux => new BashSerialDeviceEnumerationService(),
            KnownOperatingSystem.Windows => new SerialPortStreamSerialDeviceEnumerationService(),
            KnownOperatingSystem.Mac => new BashSerialDeviceEnumerationService(),
            null => throw new NotSupportedException("Unknown operating system detected while trying to determine Serial Device enumeration service!"),
            _ => throw new NotSupportedException($"Unexpected operating system {operatingSystem} while trying to determine Serial Device enumeration service!")
        };
    }

    private static ILogger ResolveLogger()
    {
        return new DebugLogger();
    }

    private static IDimensionerSerialPortProvider ResolveDimensionerSerialPortProvider(
        ISerialDeviceEnumerationService serialDeviceEnumerationService,
        ILogger logger,
        HardwareKey? hardwareKey)
    {
        // A null key makes the switch value null and falls to the default arm, so the message then
        // shows an empty kind.
        return hardwareKey?.DimensionerKind switch
        {
            DimensionerKind.EXTERNAL_DeWalt => new DewaltDimensionerSerialPortProvider(serialDeviceEnumerationService, logger),
            DimensionerKind.EXTERNAL_JRT => new JrtDimensionerSerialPortProvider(serialDeviceEnumerationService, logger),
            _ => throw new NotSupportedException($"Could not resolve a SerialPort provider for dimensioner of type {hardwareKey?.DimensionerKind}!")
        };
    }

    private static IDimensionerManager ResolveDimensionerManager(
        IDimensionerSerialPortProvider dimensionerSerialPortProvider,
        ILogger logger)
    {
        return new DimensionerManager(dimensionerSerialPortProvider, logger);
    }
}
