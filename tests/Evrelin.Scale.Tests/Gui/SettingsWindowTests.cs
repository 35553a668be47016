using System.Reactive.Disposables;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Common.Contracts;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Tests.ModelSwitcher;
using Microsoft.Extensions.Options;
using Splat;

namespace Evrelin.Scale.Tests.Gui;

[Collection(KeyFileCollection.Name)]
public sealed class SettingsWindowTests : IDisposable
{
    // The writable options and the reset work in the program's content root: here the test output folder.
    private static readonly string UserSettingsFile = Path.Combine(AppContext.BaseDirectory, "appsettings.User.json");
    private static readonly string CalibrationFile = Path.Combine(AppContext.BaseDirectory, "appsettings.HardwareCalibration.json");

    private readonly GuiProgram program = new();

    public void Dispose()
    {
        program.Dispose();
        File.Delete(UserSettingsFile);
    }

    [AvaloniaFact]
    public async Task A_weight_unit_picked_in_the_settings_is_saved_and_in_force_after_a_restart()
    {
        var (main, settings) = await OpenSettingsAsync(DisplaySize.Ten);
        using var closeMain = main;
        using var closeSettings = Disposable.Create(settings.Close);

        await SavesSettledAsync(); // opening the window saves the settings it shows: only the pick may save the new unit
        var weightUnits = settings.GetVisualDescendants().OfType<ComboBox>().First(box => box.SelectedItem is WeightUnits);
        Assert.Equal(WeightUnits.Pounds, weightUnits.SelectedItem);
        weightUnits.SelectedItem = WeightUnits.Kilograms;

        Assert.True(await GuiProgram.WaitUntil(() => File.Exists(UserSettingsFile) && File.ReadAllText(UserSettingsFile).Contains("\"WeightUnit\": \"Kilograms\"")));
        await SavesSettledAsync();

        using var restarted = new GuiProgram(userSettings: File.ReadAllText(UserSettingsFile));
        Assert.Equal(WeightUnits.Kilograms, restarted.ViewModel.WeightUnit);
    }

    [AvaloniaFact]
    public async Task Changing_the_scale_type_in_the_small_settings_restarts_the_devices_on_close()
    {
        var (main, settings) = await OpenSettingsAsync(DisplaySize.ThreePointFive);
        using var closeMain = main;
        using var closeSettings = Disposable.Create(settings.Close);
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.Scale is not null));
        var scale = program.ViewModel.Scale;

        Click(settings, settings.GetVisualDescendants().OfType<CheckBox>().Single(box => box.Content as string == "Pennsylvania scale"));
        Assert.True(await GuiProgram.WaitUntil(() => File.Exists(UserSettingsFile) && File.ReadAllText(UserSettingsFile).Contains("\"UsePennsylvaniaScale\": true")));
        Assert.Same(scale, program.ViewModel.Scale);

        Click(settings, settings.GetVisualDescendants().OfType<Button>().Single(button => button.Content as string == "Close"));
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.Scale is { } restarted && restarted != scale), "the devices were not restarted");
        await SavesSettledAsync();
    }

    [AvaloniaFact]
    public async Task A_reset_from_the_hub_deletes_the_user_settings_and_the_calibration_and_restarts_the_app()
    {
        var calibration = File.Exists(CalibrationFile) ? File.ReadAllText(CalibrationFile) : null;
        using var restoreCalibration = Disposable.Create(() =>
        {
            if (calibration is not null) File.WriteAllText(CalibrationFile, calibration);
        });
        File.WriteAllText(UserSettingsFile, "{}");
        File.WriteAllText(CalibrationFile, "{}");
        var power = ObservePowerActions();

        Invoke(Locator.Current.GetService<MainWindowViewModel>()!, "HandleDeviceReset", new[] { ResetOptions.UserPreferences, ResetOptions.HardwareCalibration });

        Assert.True(await GuiProgram.WaitUntil(() => power.Requested.Count > 0), "the app was not restarted");
        Assert.Equal([PowerLevel.RestartApp], power.Requested);
        Assert.False(File.Exists(UserSettingsFile));
        Assert.False(File.Exists(CalibrationFile));
    }

    [AvaloniaFact]
    public async Task A_power_action_from_the_hub_stops_the_devices_and_goes_to_the_power_service()
    {
        var power = ObservePowerActions();
        var viewModel = Locator.Current.GetService<MainWindowViewModel>()!;

        Invoke(viewModel, "HandleDevicePowerOff", PowerLevel.ShutdownDevice);

        Assert.True(await GuiProgram.WaitUntil(() => power.Requested.Count > 0));
        Assert.Equal([PowerLevel.ShutdownDevice], power.Requested);
        Assert.Equal(ScaleStatus.BackgroundReadingStopped, viewModel.ScaleStatus);
    }

    /// <summary>Opens the main window as the program does and, through its own Settings handler, the settings window it owns.</summary>
    private async Task<(IDisposable Main, Window Settings)> OpenSettingsAsync(DisplaySize size)
    {
        var main = program.ShowMainWindow(size);

        program.ViewModel.HandleShowSettings();
        Assert.True(await GuiProgram.WaitUntil(() => main.OwnedWindows.Count == 1), "the settings window did not open");
        return (Disposable.Create(main.Close), main.OwnedWindows[0]);
    }

    /// <summary>Runs the UI thread until the window's throttled saves are written (none may come after the test deleted the file).</summary>
    private static async Task SavesSettledAsync()
    {
        var settled = DateTime.UtcNow.AddMilliseconds(2 * Locator.Current.GetService<IOptions<ThrottlingOptions>>()!.Value.SaveAppSettings);
        await GuiProgram.WaitUntil(() => DateTime.UtcNow > settled);
    }

    /// <summary>The power service the view models resolved from now on get: it records the action instead of running it.</summary>
    private static ObservedPowerOffService ObservePowerActions()
    {
        var power = new ObservedPowerOffService();
        Locator.CurrentMutable.RegisterConstant<IDevicePowerOffService>(power);
        return power;
    }

    private static void Invoke(object target, string method, object argument)
        => target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(target, [argument]);

    private static void Click(Window window, Control control)
    {
        control.BringIntoView();
        Dispatcher.UIThread.RunJobs();
        var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    private sealed class ObservedPowerOffService : IDevicePowerOffService
    {
        public List<PowerLevel> Requested { get; } = [];

        public Task RestartAppAsync() => Record(PowerLevel.RestartApp);

        public Task RestartDeviceAsync() => Record(PowerLevel.RestartDevice);

        public Task ShutdownAsync() => Record(PowerLevel.ShutdownDevice);

        private Task Record(PowerLevel level)
        {
            Requested.Add(level);
            return Task.CompletedTask;
        }
    }
}
