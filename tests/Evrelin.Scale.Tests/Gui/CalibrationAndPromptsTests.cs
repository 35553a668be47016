using System.Collections.Concurrent;
using System.Reactive.Disposables;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Views.TenInch;
using Evrelin.Scale.Tests.ModelSwitcher;
using Newtonsoft.Json.Linq;
using Splat;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

[Collection(KeyFileCollection.Name)]
public sealed class CalibrationAndPromptsTests
{
    [AvaloniaFact]
    public async Task At_first_start_the_calibration_window_calibrates_the_empty_plate_into_the_calibration_file()
    {
        var calibrationFile = Path.Combine(AppContext.BaseDirectory, "appsettings.HardwareCalibration.json");
        using var deleteCalibration = Disposable.Create(() => File.Delete(calibrationFile));
        using var program = new GuiProgram(calibrated: false);
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var closeMain = Disposable.Create(main.Close);

        var window = await Opened<CalibrateDevicesWindow>(main);
        using var closeWindow = Disposable.Create(window.Close);
        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("Ready to calibrate.")));

        Click(window, "Calibrate");

        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("Reading data from dimensioner. Please wait...")));
        // The empty plate is read for 10 s.
        Assert.True(await GuiProgram.WaitUntil(() => !window.IsVisible) || await GuiProgram.WaitUntil(() => !window.IsVisible), "the calibration did not finish");
        var container = JObject.Parse(File.ReadAllText(calibrationFile))["Container"]!;
        Assert.Equal("Centimeters", (string?)container["Unit"]);
        Assert.All(new[] { "X", "Y", "Z" }, side => Assert.InRange((double)container[side]!, 25 * 1.7, 34 * 1.7));
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.Weight is not null), "the devices did not start after the calibration");
    }

    [AvaloniaFact]
    public async Task A_calibration_stopped_before_any_reading_shows_why_and_the_devices_stay_off_until_calibrated()
    {
        using var program = new GuiProgram(calibrated: false);
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var closeMain = Disposable.Create(main.Close);
        var window = await Opened<CalibrateDevicesWindow>(main);
        using var closeWindow = Disposable.Create(window.Close);

        Click(window, "Calibrate");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("Started dimensioner. Please wait...")));
        Click(window, "Stop");

        // The view model reports the error, then the step that ends the calibration.
        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("Did not receive any readings from the dimensioner!")), "the error was not shown");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("Calibration could not finish.")), "the calibration's end was not shown");
        Click(window, "Close");
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.Error == "Please calibrate the 4D Scale."));
        Assert.False(program.ViewModel.AreDevicesInitialized);
    }

    [AvaloniaTheory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task A_calibration_stopped_before_any_reading_fails_with_or_without_a_hub_and_the_hub_hears_it_failed(bool withHub)
    {
        using var program = new GuiProgram(calibrated: false);
        var viewModel = Locator.Current.GetService<CalibrateDevicesWindowViewModel>()!;
        viewModel.UseSimulatedDevices = true;
        var hub = DispatchProxy.Create<ISenderHubClient, RecordingHubClient>();
        if (withHub) viewModel.UseSignalR(hub);

        var calibrated = viewModel.TryPerformCalibrationAsync();
        Assert.True(await GuiProgram.WaitUntil(() => viewModel.Step == "Started dimensioner. Please wait..."));
        await viewModel.TryNotifyCalibrationCanceledAsync();

        Assert.False(await calibrated.WaitAsync(TimeSpan.FromSeconds(5)), "the calibration did not stop");
        Assert.Equal("Did not receive any readings from the dimensioner!", viewModel.Error);
        // The stop tells the hub without a result; the calibration's end tells it whether it succeeded.
        var results = ((RecordingHubClient)(object)hub).Calls
            .Where(call => call.Method == nameof(ISenderHubClient.DeviceCalibratedAsync)).Select(call => (bool?)call.Arguments[1]).ToArray();
        Assert.Equal(withHub ? new bool?[] { null, false } : [], results.Order());
    }

    /// <summary>A hub client that records the program's calls and answers each with no result.</summary>
    public class RecordingHubClient : DispatchProxy
    {
        public readonly ConcurrentQueue<(string Method, object?[] Arguments)> Calls = new();

        protected override object? Invoke(MethodInfo? method, object?[]? arguments)
        {
            Calls.Enqueue((method!.Name, arguments ?? []));
            return method.ReturnType.IsGenericType
                ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(method.ReturnType.GenericTypeArguments).Invoke(null, [null])
                : Task.CompletedTask;
        }
    }

    [AvaloniaFact]
    public async Task The_inactivity_prompt_counts_down_yes_keeps_the_devices_and_no_answer_puts_them_to_sleep()
    {
        using var program = new GuiProgram(userSettings: """{ "Timer": { "InactivityCheckResponseTimeout": "00:00:02" } }""");
        var viewModel = program.ViewModel;
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var closeMain = Disposable.Create(main.Close);
        Assert.True(await GuiProgram.WaitUntil(() => viewModel.AreDevicesInitialized));

        // The simulated devices' readings never rest (random weights and sizes): do what the measurements do
        // once the readings have not changed for Timer:InactivityInterval.
        Invoke(viewModel, "StopInactivityTracking");
        var answered = (Task)Invoke(viewModel, "ShowInactivityPromptAsync")!;
        var prompt = await Opened<InactivityPromptWindow>(main);
        Click(prompt, "Yes");
        Assert.True(await GuiProgram.WaitUntil(() => answered.IsCompleted));
        Assert.True(viewModel.AreDevicesInitialized);
        Assert.False(viewModel.Inactive);

        Invoke(viewModel, "StopInactivityTracking");
        answered = (Task)Invoke(viewModel, "ShowInactivityPromptAsync")!;
        prompt = await Opened<InactivityPromptWindow>(main);
        Assert.True(await GuiProgram.WaitUntil(() => Texts(prompt).Contains("No (1...)")), "the prompt did not count down");
        Assert.True(await GuiProgram.WaitUntil(() => !prompt.IsVisible), "the prompt did not time out");
        Assert.True(await GuiProgram.WaitUntil(() => !viewModel.AreDevicesInitialized && viewModel.Inactive), "the devices were not put to sleep");
    }

    private static object? Invoke(object target, string method, params object?[] arguments)
        => target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(target, arguments);
}
