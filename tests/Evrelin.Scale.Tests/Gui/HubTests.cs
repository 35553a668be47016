using System.Net;
using System.Reactive.Disposables;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Views.TenInch;
using Evrelin.Scale.Common.Contracts;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Tests.ModelSwitcher;
using Splat;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>The GUI against the server stand-in: registration, the readings it sends and the server commands the hub pushes.</summary>
[Collection(KeyFileCollection.Name)]
public sealed class HubTests : IDisposable
{
    // The writable options, the tare and the reset work in the program's content root: here the test output folder.
    private static readonly string UserSettingsFile = Path.Combine(AppContext.BaseDirectory, "appsettings.User.json");
    private static readonly string CalibrationFile = Path.Combine(AppContext.BaseDirectory, "appsettings.HardwareCalibration.json");

    private readonly StubServer stub = new();
    private readonly GuiProgram program;
    private readonly string serial;

    public HubTests()
    {
        program = new GuiProgram(serverUrl: stub.Url);
        serial = program.ViewModel.MachineId.Crc;
    }

    public void Dispose()
    {
        program.Dispose();
        stub.Dispose();
        File.Delete(UserSettingsFile);
        File.Delete(CalibrationFile);
    }

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task The_device_registers_and_the_hubs_not_activated_answer_opens_the_not_activated_window(DisplaySize size)
    {
        var main = program.ShowMainWindow(size);
        using var close = Disposable.Create(main.Close);

        var window = await Opened<ReactiveWindow<NotActivatedWindowViewModel>>(main);
        Assert.Same(main, window.Owner);
        Assert.Contains(Texts(window), text => text == $"Serial # {serial}");
        var device = (await stub.DeviceAsync(serial))!.Value;
        Assert.Equal(program.ViewModel.MachineId.Id, device.GetProperty("machineId").GetString());
        Assert.False(device.GetProperty("isActivated").GetBoolean());
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.LogItems.Any(item => item.Text.StartsWith("Received App Integration API key"))), "the pushed key was not logged");
    }

    // The not-activated window opened over the start-up calibration window closes with it: the hub's next "not activated"
    // opens it again over the main window.
    [AvaloniaFact]
    public async Task Started_uncalibrated_the_not_activated_window_is_open_over_the_main_window_again_after_the_calibration()
    {
        using var uncalibrated = new GuiProgram(calibrated: false);
        var hubPort = ((IPEndPoint)uncalibrated.Hub.LocalEndpoint).Port;
        uncalibrated.Hub.Stop();
        var main = uncalibrated.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(() => CloseAll(main));
        var calibration = await Opened<CalibrateDevicesWindow>(main);

        // The hub answers once the calibration window is open: the program connects at its next try, within 10 s.
        using var hub = new StubServer(hubPort);
        Assert.True(await GuiProgram.WaitUntil(() => calibration.OwnedWindows.Any()) || await GuiProgram.WaitUntil(() => calibration.OwnedWindows.Any()));
        Assert.IsAssignableFrom<ReactiveWindow<NotActivatedWindowViewModel>>(calibration.OwnedWindows.Single());

        await hub.CommandAsync(serial, "calibrate");

        // The empty plate is read for 10 s, then the device registers again.
        bool RegisteredAgain(JsonElement device) => device.GetProperty("lastCalibration") is { ValueKind: JsonValueKind.Object } calibrated
            && device.GetProperty("registeredAt").GetDateTime() > calibrated.GetProperty("at").GetDateTime();
        Assert.True(await HubHolds(hub, RegisteredAgain) || await HubHolds(hub, RegisteredAgain), "the device did not register again");
        Assert.True(await GuiProgram.WaitUntil(() => main.OwnedWindows.OfType<ReactiveWindow<NotActivatedWindowViewModel>>().Any(window => window.IsVisible)),
            "the not-activated window is not open over the main window");
    }

    [AvaloniaFact]
    public async Task The_readings_reach_the_hub_in_the_units_of_the_main_window()
    {
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(main.Close);

        Assert.True(await HubHolds(device => device.GetProperty("weight").ValueKind == JsonValueKind.Object
            && device.GetProperty("dimensions").ValueKind == JsonValueKind.Object
            && device.GetProperty("dimensionalWeight").ValueKind == JsonValueKind.Object
            && device.GetProperty("packageDetected").ValueKind != JsonValueKind.Null
            && device.GetProperty("interruptions").TryGetProperty("Dimensioner", out _)), "the readings did not reach the hub");
        var held = (await stub.DeviceAsync(serial))!.Value;
        Assert.Equal((int)program.ViewModel.WeightUnit, held.GetProperty("weight").GetProperty("unit").GetInt32());
        Assert.Equal((int)program.ViewModel.DimensionUnit, held.GetProperty("dimensions").GetProperty("unit").GetInt32());
    }

    [AvaloniaFact]
    public async Task The_subscribers_window_lists_the_receivers_that_join_the_device_on_the_hub()
    {
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(main.Close);
        await Opened<ReactiveWindow<NotActivatedWindowViewModel>>(main);

        program.ViewModel.HandleShowSubscribers();
        var window = await Opened<ReactiveWindow<SubscribersWindowViewModel>>(main);
        await stub.CommandAsync(serial, "join", "name=Packing%20desk&platform=desktop");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("4D Scale Receiver")), "the joined receiver is not listed");
        Assert.Contains("Desktop", Texts(window));

        await stub.CommandAsync(serial, "leave", "receiver=Packing%20desk");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(window).Contains("No subscribed receivers at this moment")), "the receiver that left is still listed");
    }

    [AvaloniaFact]
    public async Task A_tare_from_the_hub_that_cannot_be_saved_is_logged_as_an_error()
    {
        Directory.CreateDirectory(CalibrationFile); // in the way of the file

        try
        {
            var main = program.ShowMainWindow(DisplaySize.Ten);
            using var close = Disposable.Create(main.Close);
            Assert.True(await HubHolds(device => device.GetProperty("weight").ValueKind == JsonValueKind.Object));

            await stub.CommandAsync(serial, "tare");

            Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.LogItems.Any(item => item.Text.StartsWith("Could not save the tare"))), "the unsaved tare was not reported");
        }
        finally
        {
            Directory.Delete(CalibrationFile);
        }
    }

    [AvaloniaFact]
    public async Task A_tare_from_the_hub_calculates_the_tare_and_sends_it_back()
    {
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(main.Close);
        Assert.True(await HubHolds(device => device.GetProperty("weight").ValueKind == JsonValueKind.Object));

        await stub.CommandAsync(serial, "tare");

        Assert.True(await GuiProgram.WaitUntil(() => File.Exists(CalibrationFile)), "the tare was not saved");
        var saved = JsonDocument.Parse(File.ReadAllText(CalibrationFile)).RootElement.GetProperty("Container").GetProperty("Tare");
        // TareCalculating and TareCalculated are sent from two tasks: the hub may hear them in either order.
        Assert.True(await HubHolds(device => device.GetProperty("tare") is { ValueKind: JsonValueKind.Object } tare
            && tare.GetProperty("value").GetDouble() == saved.GetProperty("Value").GetDouble()
            && tare.GetProperty("unit").GetInt32() == (int)Enum.Parse<WeightUnits>(saved.GetProperty("Unit").GetString()!)), "the tare did not reach the hub");
    }

    [AvaloniaFact]
    public async Task A_calibration_from_the_hub_opens_the_calibration_window_and_calibrates_at_once()
    {
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(main.Close);
        Assert.True(await HubHolds(device => device.GetProperty("connections").GetInt32() > 0));

        await stub.CommandAsync(serial, "calibrate");

        var notActivated = await Opened<ReactiveWindow<NotActivatedWindowViewModel>>(main);
        var window = await Opened<CalibrateDevicesWindow>(main);
        Assert.True(await HubHolds(device => device.GetProperty("calibrating").GetBoolean()), "the calibration did not start");
        // The empty plate is read for 10 s.
        Assert.True(await GuiProgram.WaitUntil(() => !window.IsVisible) || await GuiProgram.WaitUntil(() => !window.IsVisible), "the calibration did not finish");
        Assert.True(await HubHolds(device => !device.GetProperty("calibrating").GetBoolean() && device.GetProperty("lastCalibration").ValueKind == JsonValueKind.Object),
            "the hub did not hear the calibration end");
        Assert.Contains("\"Container\"", File.ReadAllText(CalibrationFile));
        // The device registers again after the calibration: still not activated, the same window stays open.
        Assert.True(await HubHolds(device => device.GetProperty("registeredAt").GetDateTime() > device.GetProperty("lastCalibration").GetProperty("at").GetDateTime()), "the device did not register again");
        Assert.True(notActivated.IsVisible);
        Assert.Same(notActivated, await Opened<ReactiveWindow<NotActivatedWindowViewModel>>(main));
    }

    [AvaloniaFact]
    public async Task Units_and_the_dimensional_factor_from_the_hub_are_saved_and_the_readings_follow_them()
    {
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(main.Close);
        Assert.True(await HubHolds(device => device.GetProperty("connections").GetInt32() > 0));

        await stub.CommandAsync(serial, "unit", "unit=kg");
        await stub.CommandAsync(serial, "unit", "unit=cm");
        await stub.CommandAsync(serial, "factor", "factor=UpsDailyRateLb");

        Assert.True(await GuiProgram.WaitUntil(() => File.Exists(UserSettingsFile) && File.ReadAllText(UserSettingsFile) is var saved
            && saved.Contains("\"WeightUnit\": \"Kilograms\"") && saved.Contains("\"DimensionUnit\": \"Centimeters\"") && saved.Contains("\"DimensionalFactor\": \"UpsDailyRateLb\"")),
            "the units and the factor were not saved");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(main).Any(text => text.EndsWith(" kg"))), "the main window does not show kilograms");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(main).Any(text => text.StartsWith("Dimensional weight ") && text.EndsWith(" kg"))),
            "the dimensional weight is not shown in kilograms");
        Assert.True(await HubHolds(device => device.GetProperty("weight") is { ValueKind: JsonValueKind.Object } weight
            && device.GetProperty("dimensions") is { ValueKind: JsonValueKind.Object } dimensions
            && device.GetProperty("dimensionalWeight") is { ValueKind: JsonValueKind.Object } dimensionalWeight
            && weight.GetProperty("unit").GetInt32() == (int)WeightUnits.Kilograms
            && dimensions.GetProperty("unit").GetInt32() == (int)DimensionUnits.Centimeters
            && dimensionalWeight.GetProperty("factor").GetInt32() == (int)DimensionalFactor.UpsDailyRateLb
            && dimensionalWeight.GetProperty("weight").GetProperty("value").GetDouble() > 0), "the readings do not follow");
    }

    [AvaloniaFact]
    public async Task A_power_action_and_a_reset_from_the_hub_go_to_the_power_service()
    {
        var power = new ObservedPowerOffService();
        Locator.CurrentMutable.RegisterConstant<IDevicePowerOffService>(power);
        var viewModel = Locator.Current.GetService<MainWindowViewModel>()!;
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = DisplaySize.Ten;
        var main = GuiProgram.ShowAsMainWindow(ViewFactory.MainWindow(view => view.DataContext = viewModel));
        using var close = Disposable.Create(main.Close);
        Assert.True(await HubHolds(device => device.GetProperty("connections").GetInt32() > 0));

        await stub.CommandAsync(serial, "power", "level=shutdowndevice");
        Assert.True(await GuiProgram.WaitUntil(() => power.Requested.Count > 0), "the power action did not reach the power service");
        Assert.Equal([PowerLevel.ShutdownDevice], power.Requested);
        Assert.Equal(ScaleStatus.Disconnected, viewModel.ScaleStatus);

        File.WriteAllText(UserSettingsFile, "{}");
        File.WriteAllText(CalibrationFile, "{}");
        await stub.CommandAsync(serial, "reset", "options=userpreferences,hardwarecalibration");
        Assert.True(await GuiProgram.WaitUntil(() => power.Requested.Count > 1), "the app was not restarted");
        Assert.Equal([PowerLevel.ShutdownDevice, PowerLevel.RestartApp], power.Requested);
        Assert.False(File.Exists(UserSettingsFile));
        Assert.False(File.Exists(CalibrationFile));
    }

    /// <summary>Runs the UI thread's jobs until what the stand-in holds of the device meets <paramref name="condition"/>, for up to 10 s.</summary>
    private Task<bool> HubHolds(Func<JsonElement, bool> condition) => HubHolds(stub, condition);

    private async Task<bool> HubHolds(StubServer hub, Func<JsonElement, bool> condition)
    {
        for (var i = 0; i < 100; i++)
        {
            if (await hub.DeviceAsync(serial) is { } device && condition(device)) return true;
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(100);
        }

        return false;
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
