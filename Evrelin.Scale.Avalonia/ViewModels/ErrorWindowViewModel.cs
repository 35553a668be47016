/*
 * Gathers diagnostic details for an error window by resolving its dependencies directly instead of
 * receiving them by injection. Each lookup that can fail (configuration, machine id provider,
 * hardware key device and both key reads) is wrapped so that a failure leaves null rather than
 * throwing. Missing machine id values are replaced by placeholder text. The version, machine id,
 * hardware key, error text and stack trace are exposed for binding. HandleShutdown runs a desktop
 * shutdown on a background task while IsTopLevelOperationExecuting is raised.
 */
using Avalonia.Controls.ApplicationLifetimes;
using Microsoft.Extensions.Configuration;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Mapping;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class ErrorWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Shown by the Error getter whenever no message has been set.
    /// </summary>
    private const string UnknownError = "Unknown error";

    private readonly IMachineIdProvider machineIdProvider;
    private readonly IHardwareKeyDevice hardwareKeyDevice;
    private readonly IDataContextMapper dataContextMapper;

    private string appVersion;
    private MachineIdDataContext machineId;
    private bool isShuttingDown;
    private bool isTopLevelOperationExecuting;

    private string? error;
    private string? stackTrace;

    private readonly long? rawHardwareKey;
    private readonly HardwareKey? hardwareKey;

    public ErrorWindowViewModel()
    {
        // Falls back to an empty configuration so the hardware key device lookup still receives a
        // configuration.
        var config = Try(AppConfigurationBuilder.GetInitialConfiguration) ?? BuildEmptyConfigurationRoot();

        machineIdProvider = Try(PoorMansDependencyInjection.ResolveMachineIdProvider);
        hardwareKeyDevice = Try(PoorMansDependencyInjection.ResolveHardwareKeyDevice, config);
        // This lookup is not wrapped, so an exception here propagates out of the constructor.
        dataContextMapper = PoorMansDependencyInjection.ResolveDataContextMapper();

        // Falls back to 0.0 when the assembly carries no version.
        var version = typeof(MainWindowViewModel).Assembly.GetName().Version ?? new Version(0, 0);

        appVersion = version.ToSmartVersionString();
        machineId = dataContextMapper.MapMachineId(machineIdProvider?.MachineId ?? "Unknown-Machine-Id", machineIdProvider?.MachineCrc ?? "UNKNOWN");

        // A separate helper is needed here because the Try overloads are constrained to reference
        // types, and long? is a value type.
        rawHardwareKey = TryValue(() => hardwareKeyDevice?.TryReadRaw());
        hardwareKey = Try(() => hardwareKeyDevice?.TryReadHardwareKey());
    }

    public string AppVersion
    {
        get => appVersion;
        set => this.RaiseAndSetIfChanged(ref appVersion, value);
    }

    public MachineIdDataContext MachineId
    {
        get => machineId;
        set => this.RaiseAndSetIfChanged(ref machineId, value);
    }

    public long? RawHardwareKey => rawHardwareKey;

    public HardwareKey? HardwareKey => hardwareKey;

    /// <summary>
    /// False when the hardware key could not be read.
    /// </summary>
    public bool IsDesktopModel => HardwareKey?.DeviceVersion.IsDesktop() ?? false;

    public bool IsShuttingDown
    {
        get => isShuttingDown;
        set => this.RaiseAndSetIfChanged(ref isShuttingDown, value);
    }

    public bool IsTopLevelOperationExecuting
    {
        get => isTopLevelOperationExecuting;
        set => this.RaiseAndSetIfChanged(ref isTopLevelOperationExecuting, value);
    }

    public string Error
    {
        // A null message reads as the fallback text, so bindings never receive null.
        get => error ?? UnknownError;
        set => this.RaiseAndSetIfChanged(ref error, value);
    }

    public string? StackTrace
    {
        get => stackTrace;
        set => this.RaiseAndSetIfChanged(ref stackTrace, value);
    }

    public void HandleShutdown()
    {
        TryExecuteTopLevelOperation(Shutdown);
    }

    private void Shutdown()
    {
        var application = global::Avalonia.Application.Current?.ApplicationLifetime;

        // Shutdown only happens under a classic desktop lifetime; any other lifetime only logs.
        if (application is IClassicDesktopStyleApplicationLifetime desktop)
        {
            Log("Shutting down...");

            IsShuttingDown = true;

            // The Shutdown call is handed to PerformOnMainThread rather than made directly from
            // the Task.Run worker this runs on.
            PerformOnMainThread(() => desktop.Shutdown());
        }
        else
        {
            Log("Cannot initiate shutdown!");
        }
    }

    /// <summary>
    /// Any exception from the factory yields null.
    /// </summary>
    private long? TryValue(Func<long?> factory)
    {
        try
        {
            return factory();
        }
        catch
        {
            return null;
        }
    }

    private TResult? Try<TResult>(Func<TResult?> factory) where TResult : class
    {
        try
        {
            return factory();
        }
        catch
        {
            return null;
        }
    }

    private TResult? Try<T1, TResult>(Func<T1?, TResult?> factory, T1? param) where TResult : class
    {
        try
        {
            return factory(param);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// The action runs on the thread pool through PerformAsync, with IsTopLevelOperationExecuting
    /// true while it runs; an exception makes the task's result false instead of propagating.
    /// </summary>
    private void TryExecuteTopLevelOperation(Action action)
    {
        PerformAsync(() => TryExecuteTopLevelOperationAsync(action));
    }

    private Task<bool> TryExecuteTopLevelOperationAsync(Action action)
    {
        return Task.Run(() =>
        {
            IsTopLevelOperationExecuting = true;

            try
            {
                action();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                IsTopLevelOperationExecuting = false;
            }
        });
    }

    private void Log(string? text, bool error = false)
    {
    }

    private IConfigurationRoot BuildEmptyConfigurationRoot()
    {
        return new ConfigurationBuilder().Build();
    }
}
