/*
 * Entry point that runs everything inside a Sentry scope. If the OS requires administrator rights
 * and the process lacks them, it shows the error app and stops. Otherwise it takes a machine-wide
 * named mutex so only one instance runs. It then sets the working directory, registers
 * dependencies and checks the machine ID before starting the main Avalonia app. Any startup
 * exception is reported to Sentry in the background, shown in the error app and then rethrown.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Sentry;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Contracts;
using Splat;
using Avalonia;
using Avalonia.Controls;
using Avalonia.ReactiveUI;

namespace Evrelin.Scale.Avalonia;

class Program
{
    /// <summary>
    /// How long a second instance waits for the mutex before giving up silently.
    /// </summary>
    private const int TimeoutSeconds = 3;
    
    public static void Main(string[] args)
    {
        using (InitializeSentry())
        {
            if (OperatingSystemHelper.RequiresAdministrativePrivileges()
                && !ProcessHelper.IsAdministrator)
            {
                // This check runs before the mutex is created, so a non-admin launch never blocks
                // another instance.
                StartErrorApp(args, new ApplicationException("This app requires administrative privileges"));
                return;
            }

            // Named after the type's full name, so every process of this program shares one mutex.
            using var mutex = new Mutex(false, typeof(Program).FullName);
        
            try
            {
                // If another instance still holds the mutex after three seconds, this process
                // exits without any UI.
                if (!mutex.WaitOne(TimeSpan.FromSeconds(TimeoutSeconds), true))
                    return;
            }
            catch (AbandonedMutexException)
            {
                // The mutex was abandoned in another process,
                // it still gets acquired
            }

            try
            {
                StartApp(args);
            }
            catch (Exception exception)
            {
                // Fire-and-forget Sentry capture so we don't block the UI/error startup
                _ = Task.Run(() => TryCaptureSentryExceptionImmediatelyAsync(exception));

                // Runs after the Sentry task is queued, so the report can proceed while the error
                // window is open; the rethrow afterwards ends the process with the original
                // exception.
                StartErrorApp(args, exception);

                throw;
            }
            finally
            {
                // Reached only once the mutex was acquired, including through an abandoned mutex.
                mutex.ReleaseMutex();
            }
        }
    }

    private static void StartErrorApp(string[] args, Exception ex)
    {
        try
        {
            // An InvalidOperationException from starting a second Avalonia lifetime is swallowed
            // so the rethrow in Main is not masked.
            BuildAvaloniaErrorApp(ex).StartWithClassicDesktopLifetime(args, ShutdownMode.OnMainWindowClose);
        }
        catch (InvalidOperationException)
        {
            // Most likely fails after exiting loading screen
        }
    }

    private static void StartApp(string[] args)
    {
        // The order matters: the working directory changes first, then configuration is built and
        // registered, then the machine ID is validated.
        ConfigureCurrentDirectory();
        RegisterDependencies(AppConfigurationBuilder.BuildConfiguration());
        ValidateDependencies();
        
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args, ShutdownMode.OnMainWindowClose);
    }

    private static void ConfigureCurrentDirectory()
    {
        Environment.CurrentDirectory = AppConfigurationBuilder.ResolvePathToContentRoot();
    }
    
    private static void RegisterDependencies(IConfiguration configuration)
    {
        Bootstrapper.Register(Locator.CurrentMutable, Locator.Current, configuration);
    }

    private static void ValidateDependencies()
    {
        var machineIdProvider = PoorMansDependencyInjection.ResolveMachineIdProvider();
        
        var machineId = machineIdProvider.MachineId;
        var machineCrc = machineIdProvider.MachineCrc;

        if (string.IsNullOrEmpty(machineId)
            || string.IsNullOrEmpty(machineCrc))
        {
            // An empty ID or CRC aborts startup; Main catches the exception and shows it in the
            // error app.
            throw new InvalidOperationException();
        }
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    private static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .LogToTrace()
            .UseReactiveUI();
    
    // Avalonia configuration, don't remove; also used by visual designer.
    private static AppBuilder BuildAvaloniaErrorApp(Exception exception)
        => AppBuilder.Configure(() => new ErrorApp().UseException(exception))
            .UsePlatformDetect()
            .LogToTrace()
            .UseReactiveUI();

    private static IDisposable InitializeSentry()
    {
        // While a debugger is attached, Sentry is initialised with an empty DSN instead of the
        // constant.
        var dsn = Debugger.IsAttached ? string.Empty : Constants.SentryDsn;

        return SentrySdk.Init(o => o.Dsn = dsn);
    }

    /// <summary>
    /// Best-effort capture of a Sentry event followed by a flush so the report can be sent
    /// even if the process immediately exits after showing the error UI.
    /// </summary>
    private static async Task TryCaptureSentryExceptionImmediatelyAsync(Exception exception)
    {
        try
        {
            await CaptureSentryExceptionImmediatelyAsync(exception);
        }
        catch
        {
            // Never propagate errors from reporting; swallow to avoid cascading failures during crash handling.
        }
    }

    /// <summary>
    /// Tags the event with the machine CRC as user ID and email, and adds the ID and CRC as extras.
    /// If no provider resolves, the event is sent without that identity. The flush waits up to five
    /// seconds so the event can go out before the process exits.
    /// </summary>
    private static async Task CaptureSentryExceptionImmediatelyAsync(Exception exception)
    {
        var sentryEvent = new SentryEvent(exception);

        sentryEvent.User ??= new SentryUser();

        var machineIdProvider = PoorMansDependencyInjection.TryResolveMachineIdProvider();

        if (machineIdProvider is not null)
        {
            sentryEvent.User.Id = machineIdProvider.MachineCrc;
            sentryEvent.User.Email = $"{machineIdProvider.MachineCrc}@weighstation.example";

            sentryEvent.SetExtra("MachineCrc", machineIdProvider.MachineCrc);
            sentryEvent.SetExtra("MachineId", machineIdProvider.MachineId);
        }

        SentrySdk.CaptureEvent(sentryEvent);
        
        try
        {
            await SentrySdk.FlushAsync(TimeSpan.FromSeconds(5));
        }
        catch
        {
            // ignore flush errors
        }
    }
}
