using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Tests.ModelSwitcher;
using Microsoft.Extensions.Options;
using Splat;

namespace Evrelin.Scale.Tests.Gui;

[Collection(KeyFileCollection.Name)]
public sealed class SettingsWindowTests : IDisposable
{
    // The writable options work in the program's content root: here the test output folder.
    private static readonly string UserSettingsFile = Path.Combine(AppContext.BaseDirectory, "appsettings.User.json");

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

    private static void Click(Window window, Control control)
    {
        control.BringIntoView();
        Dispatcher.UIThread.RunJobs();
        var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }
}
