/*
 * Counts down the inactivity prompt's response timeout and writes the remaining whole seconds into
 * the No button's label once per second. The timer options are read once, at construction.
 * Cancelling the token makes WaitForNextTickAsync throw an OperationCanceledException, which ends
 * the countdown.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class InactivityPromptWindowViewModel : ViewModelBase, IActivatableViewModel
{
    private readonly TimerOptions timerOptions;

    public InactivityPromptWindowViewModel(IWritableOptions<TimerOptions> timerOptions)
    {
        Activator = new ViewModelActivator();
        this.timerOptions = timerOptions.Value;

        this.WhenActivated(disposables =>
        {
            Disposable.Create(() => { }).DisposeWith(disposables);
        });
    }

    public ViewModelActivator Activator { get; }

    private string yesButtonText = "Yes";
    public string YesButtonText
    {
        get => yesButtonText;
        set => this.RaiseAndSetIfChanged(ref yesButtonText, value);
    }

    private string noButtonText = "No";
    public string NoButtonText
    {
        get => noButtonText;
        set => this.RaiseAndSetIfChanged(ref noButtonText, value);
    }

    public async Task PerformPromptTimeoutTimerAsync(CancellationToken cancellationToken = default)
    {
        var period = TimeSpan.FromSeconds(1);
        var remaining = timerOptions.InactivityCheckResponseTimeout;

        using var periodicTimer = new PeriodicTimer(period);

        // Trace for a 3 s timeout: the label shows 3, 2, 1 and then 1 again, because 0 is clamped
        // to 1; the loop stops at -1 without a further wait. A zero timeout shows 1 once and
        // returns immediately.
        do
        {
            ReportSecondsRemaining(remaining);
            remaining -= period;
        } while (remaining >= TimeSpan.Zero && await periodicTimer.WaitForNextTickAsync(cancellationToken));
    }

    private void ReportSecondsRemaining(TimeSpan remaining)
    {
        // The value is truncated and then clamped to at least 1, so the label never shows 0.
        var seconds = (int) remaining.TotalSeconds;
        var safeSeconds = Math.Max(1, seconds);

        ReportTimerStep(safeSeconds);
    }

    private void ReportTimerStep(int step)
    {
        NoButtonText = $"No ({step}...)";
    }
}
