/*
 * Runs a device calibration for a window and shows its progress through bindable properties.
 * TryPerformCalibrationAsync wraps PerformCalibrationAsync in a busy and error guard. That method
 * picks the simulated or real calibration service and listens to its step, countdown and error
 * events only for the length of the run. It reports the start and end of the run to the sender hub
 * client, but only if one was set through UseSignalR. While a run is in progress, its cancellation
 * source is kept in a field so TryNotifyCalibrationCanceledAsync can cancel it from outside.
 */
using System.Collections.Concurrent;
using System.Reactive.Disposables;
using Microsoft.Extensions.Options;
using ReactiveUI;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Services.Contracts;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class CalibrateDevicesWindowViewModel : ViewModelBase, IActivatableViewModel
{
    private readonly IMachineIdProvider machineIdProvider;
    private readonly IMockDeviceCalibrationService mockDeviceCalibrationService;
    private readonly IRealDeviceCalibrationService realDeviceCalibrationService;
    private ISenderHubClient? senderHubClient;

    /// <summary>
    /// Set by PerformCalibrationAsync for the current run, then taken, cancelled and disposed by
    /// TryNotifyCalibrationCanceledAsync.
    /// </summary>
    private CancellationTokenSource? calibrationCancellationTokenSource;

    private ICalibrationView? calibrationView;
    private bool partiallyCalibrated;
    private bool useSimulatedDevices;
    private bool isBusy;
    private string? error;
    private string step;
    private bool showCalibrationErrors;
    /// <summary>
    /// Starts as a single space rather than null; ClearTimerStep sets it to null after each run.
    /// </summary>
    private string? timerStep = " ";

    public CalibrateDevicesWindowViewModel(IMachineIdProvider machineIdProvider,
        IMockDeviceCalibrationService mockDeviceCalibrationService, IRealDeviceCalibrationService realDeviceCalibrationService,
        IOptions<PresentationOptions> presentationOptions)
    {
        Activator = new ViewModelActivator();

        this.machineIdProvider = machineIdProvider;
        this.mockDeviceCalibrationService = mockDeviceCalibrationService;
        this.realDeviceCalibrationService = realDeviceCalibrationService;
        showCalibrationErrors = presentationOptions.Value.ShowCalibrationErrors;

        // Each activation resets Step to the ready text; the empty disposable registered here does
        // nothing on deactivation.
        this.WhenActivated(disposables =>
        {
            ReportStep("Ready to calibrate.");

            Disposable.Create(() => { }).DisposeWith(disposables);
        });
    }

    public ViewModelActivator Activator { get; }

    public ICalibrationView? CalibrationView
    {
        get => calibrationView;
        set => this.RaiseAndSetIfChanged(ref calibrationView, value);
    }

    public bool PartiallyCalibrated
    {
        get => partiallyCalibrated;
        set => this.RaiseAndSetIfChanged(ref partiallyCalibrated, value);
    }

    public bool UseSimulatedDevices
    {
        get => useSimulatedDevices;
        set => this.RaiseAndSetIfChanged(ref useSimulatedDevices, value);
    }

    public bool IsBusy
    {
        get => isBusy;
        set => this.RaiseAndSetIfChanged(ref isBusy, value);
    }

    public string? Error
    {
        get => error;
        set => this.RaiseAndSetIfChanged(ref error, value);
    }

    public string Step
    {
        get => step;
        set => this.RaiseAndSetIfChanged(ref step, value);
    }

    public string? TimerStep
    {
        get => timerStep;
        set => this.RaiseAndSetIfChanged(ref timerStep, value);
    }

    public bool ShowCalibrationErrors
    {
        get => showCalibrationErrors;
        set => this.RaiseAndSetIfChanged(ref showCalibrationErrors, value);
    }

    /// <summary>
    /// Returns true only when the run ended without an exception and PartiallyCalibrated is false;
    /// any failure has already been written to Error by TryExecuteOperationAsync.
    /// </summary>
    public async Task<bool> TryPerformCalibrationAsync()
    {
        var calibrated = await TryExecuteOperationAsync(PerformCalibrationAsync);

        ReportStep(calibrated ? "Calibration finished." : "Calibration could not finish.");
        ClearTimerStep();

        return calibrated && !PartiallyCalibrated;
    }

    public async Task TryNotifyCalibrationCanceledAsync()
    {
        // The field is read and cleared before cancelling, so a second call finds null and does
        // not cancel or dispose the same source twice.
        var current = calibrationCancellationTokenSource;

        calibrationCancellationTokenSource = null;

        current?.Cancel();
        current?.Dispose();

        if (senderHubClient != null)
        {
            await senderHubClient.DeviceCalibratedAsync(machineIdProvider.MachineCrc);
        }
    }

    /// <summary>
    /// Reads through the field and writes through the property, so CalibrationView must be set
    /// before this is called or a NullReferenceException follows.
    /// </summary>
    public void ToggleUsePartialCalibration()
    {
        CalibrationView.UsePartialCalibration = !calibrationView.UsePartialCalibration;
    }

    private async Task PerformCalibrationAsync()
    {
        await Task.Delay(100);

        var calibrationService =
            UseSimulatedDevices
                ? (IDeviceCalibrationService) mockDeviceCalibrationService
                : realDeviceCalibrationService;

        var errorCollection = new ConcurrentBag<string>();

        // Errors raised during the run are gathered here rather than shown at once; they surface
        // only through the exception below and the hub report.
        void CollectError(object? sender, string error) => errorCollection.Add(error);

        // The handlers are removed in the finally block because the injected service instances
        // live on across runs, and each new run would otherwise add duplicate handlers.
        calibrationService.StepChanged += ReportStep;
#pragma warning disable MVVMTK0034
        calibrationService.SecondsRemainingChanged += ReportSecondsRemaining;
#pragma warning restore MVVMTK0034
        calibrationService.ErrorEncountered += CollectError;

        // The start notice is sent only when a hub client has been set.
        senderHubClient?.DeviceCalibratingAsync(machineIdProvider.MachineCrc);

        var cancellationTokenSource = new CancellationTokenSource();

        // Stored so an outside cancel request reaches this run's token.
        calibrationCancellationTokenSource = cancellationTokenSource;

        var calibrated = false;

        try
        {
            var results = await calibrationService.PerformCalibrationAsync(cancellationTokenSource.Token);

            // True when the results mix true and false values. For example, [true, false] gives
            // two distinct values, so the flag is set, while [true, true] or [false, false] gives
            // one distinct value.
            PartiallyCalibrated = results.Distinct().Count() > 1;

            // Any false result becomes an exception whose message is the deduplicated error text;
            // TryExecuteOperationAsync turns it into Error and a false result.
            if (results.Any(r => !r))
            {
                throw new Exception(AggregateErrors(errorCollection));
            }

            calibrated = true;
        }
        finally
        {
            calibrationService.StepChanged -= ReportStep;
#pragma warning disable MVVMTK0034
            calibrationService.SecondsRemainingChanged -= ReportSecondsRemaining;
#pragma warning restore MVVMTK0034
            calibrationService.ErrorEncountered -= CollectError;

            // Reports success only when the run completed and no errors were collected, and passes
            // the joined error text, which is an empty string when there were none.
            senderHubClient?.DeviceCalibratedAsync(machineIdProvider.MachineCrc, calibrated && !errorCollection.Any(),
                AggregateErrors(errorCollection));
        }

        await Task.Delay(250);
    }

    private string AggregateErrors(IEnumerable<string> errors)
    {
        // Duplicates are dropped before joining. For example, "A", "B", "A" becomes A and B on
        // separate lines.
        return string.Join("\n", errors.ToHashSet());
    }

    public void UseSignalR(ISenderHubClient senderHubClient)
    {
        this.senderHubClient = senderHubClient;
    }

    private void ReportSecondsRemaining(object? sender, TimeSpan remaining)
    {
        // The value is truncated and then clamped to at least 1. For example, 12.9 s shows 12,
        // while 0.4 s or a negative span shows 1.
        var seconds = (int) remaining.TotalSeconds;
        var safeSeconds = Math.Max(1, seconds);

        ReportTimerStep($"{safeSeconds} sec remaining...");
    }

    private void ReportError(object? sender, string error)
    {
        ReportError(error);
    }

    private void ReportStep(object? sender, string step)
    {
        ReportStep(step);
    }

    /// <summary>
    /// Sets IsBusy for the duration and clears any earlier Error before running. Any exception
    /// becomes its message in Error and a false result, and IsBusy is reset in every case.
    /// </summary>
    private async Task<bool> TryExecuteOperationAsync(Func<Task> action)
    {
        IsBusy = true;

        try
        {
            ClearError();
            await action();
            return true;
        }
        catch (Exception e)
        {
            ReportError(e);
            return false;
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void ClearError()
    {
        Error = null;
    }

    private void ReportError(Exception error)
    {
        ReportError(error.Message);
    }

    private void ReportError(string? error)
    {
        Error = error;
    }

    private void ClearTimerStep()
    {
        TimerStep = null;
    }

    private void ReportStep(string? step)
    {
        Step = step;
    }

    private void ReportTimerStep(string? step)
    {
        TimerStep = step;
    }
}
