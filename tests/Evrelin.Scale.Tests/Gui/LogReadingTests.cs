using System.Reactive.Disposables;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Views.TenInch;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Tests.ModelSwitcher;
using Microsoft.Extensions.Options;
using Splat;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>
/// Log readings, the order package and product pickers and the app integration's credentials test against the server stand-in. The stand-in
/// answers "not activated", so the jobs run behind the not-activated window, with the api key the hub pushed.
/// </summary>
[Collection(KeyFileCollection.Name)]
public sealed class LogReadingTests : IDisposable
{
    private readonly StubServer stub = new();
    private GuiProgram? program;
    private Window? mainWindow;

    public void Dispose()
    {
        program?.Dispose();
        stub.Dispose();
    }

    /// <summary>Shows the main window against the stand-in, until the not-activated window is open and the api key arrived.</summary>
    private async Task<Window> ShowMainWindow(string? userSettings = null)
    {
        program = new GuiProgram(userSettings: userSettings, serverUrl: stub.Url);
        var main = mainWindow = program.ShowMainWindow(DisplaySize.Ten);
        Assert.True(await GuiProgram.WaitUntil(() => main.OwnedWindows.Any()), "the not-activated window did not open");
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.AppIntegrationConnectionStatus == true), "no api key arrived");
        return main;
    }

    private IDisposable CloseAllWindows() => Disposable.Create(() =>
    {
        if (mainWindow is not null) CloseAll(mainWindow);
    });

    /// <summary>The parameters of the states the stand-in saved for the device.</summary>
    private async Task<Dictionary<string, string>[]> SavedStates(int count)
    {
        var states = Array.Empty<Dictionary<string, string>>();
        await GuiProgram.WaitUntil(() =>
        {
            var device = stub.DeviceAsync(program!.ViewModel.MachineId.Crc).GetAwaiter().GetResult();
            states = device?.GetProperty("states").EnumerateArray()
                .Select(state => state.GetProperty("parameters").Deserialize<Dictionary<string, string>>()!).ToArray() ?? [];
            return states.Length >= count;
        });
        Assert.Equal(count, states.Length);
        return states;
    }

    private static void Type(Window window, string text) => window.GetVisualDescendants().OfType<TextBox>().Single(box => box.Name == "InputBox").Text = text;

    [AvaloniaFact]
    public async Task The_hubs_log_request_saves_the_state_with_the_package_picked_of_the_order()
    {
        await ShowMainWindow();
        using var close = CloseAllWindows();

        await stub.CommandAsync(program!.ViewModel.MachineId.Crc, "log", "order=1001&reference=R-9");

        var picker = await Opened<OrderPackagesWindow>(mainWindow!);
        Assert.Contains(picker.GetVisualDescendants().OfType<TextBlock>(), text => text.Text == "Package 48212");
        Type(picker, "package 48212");
        await Task.Delay(1000);
        Assert.Null(picker.GetVisualDescendants().OfType<ListBox>().Single().SelectedItem);
        Type(picker, "48212");
        Assert.True(await GuiProgram.WaitUntil(() => picker.GetVisualDescendants().OfType<ListBox>().Single().SelectedItem is not null));
        Click(picker, "Select");

        var state = (await SavedStates(1))[0];
        Assert.Equal(("1001", "48212", "R-9", "Cloud"), (state["order"], state["package"], state["reference"], state["feature"]));
    }

    [AvaloniaFact]
    public async Task The_hubs_log_request_with_a_barcode_of_several_products_saves_the_state_with_the_product_picked_by_its_sku_in_any_case()
    {
        await ShowMainWindow();
        using var close = CloseAllWindows();

        await stub.CommandAsync(program!.ViewModel.MachineId.Crc, "log", "product=MUG-12");

        var picker = await Opened<ProductsWindow>(mainWindow!);
        Assert.Contains("Red mug, 12 oz", Texts(picker));
        Type(picker, "mug-red-12");
        Assert.True(await GuiProgram.WaitUntil(() => picker.GetVisualDescendants().OfType<ListBox>().Single().SelectedItem is not null));
        Click(picker, "Select");

        Assert.Equal("MUG-RED-12", (await SavedStates(1))[0]["product"]);
    }

    [AvaloniaFact]
    public async Task The_log_reading_button_saves_the_state_with_the_order_typed_into_the_input_and_without_one_when_it_is_empty()
    {
        var main = await ShowMainWindow();
        using var close = CloseAllWindows();

        Click(main, "Log reading");
        var empty = (await SavedStates(1))[0];
        Assert.Equal("On-Screen Button", empty["feature"]);
        Assert.DoesNotContain("order", empty.Keys);

        // The input is read 500 ms after its last change.
        Type(main, "1002");
        await Task.Delay(1500);
        Click(main, "Log reading");

        var state = (await SavedStates(2))[1];
        Assert.Equal(("1002", "48213"), (state["order"], state["package"]));
    }

    [AvaloniaFact]
    public async Task An_order_the_server_does_not_know_opens_the_error_prompt_with_its_answer()
    {
        var main = await ShowMainWindow();
        using var close = CloseAllWindows();

        Type(main, "9999");
        await Task.Delay(1500);
        Click(main, "Log reading");

        var prompt = await Opened<ErrorPromptWindow>(mainWindow!);
        Assert.Contains(prompt.GetVisualDescendants().OfType<TextBlock>(), text => text.Text!.StartsWith("404 Not Found: Order 9999 not found."));
        Click(prompt, "Close");
        Assert.True(await GuiProgram.WaitUntil(() => !prompt.IsVisible));
        await SavedStates(0);
    }

    [AvaloniaFact]
    public async Task The_app_integration_credentials_are_tested_again_on_the_timer_until_the_main_window_closes()
    {
        await ShowMainWindow("""{ "Timer": { "AppIntegrationConnectionStatusInterval": "00:00:01" } }""");
        using var close = CloseAllWindows();

        program!.ViewModel.AppIntegrationConnectionStatus = null;

        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.AppIntegrationConnectionStatus == true), "the credentials were not tested again");

        // An address no request can go to: the test throws, and the integration no longer shows connected.
        Locator.Current.GetService<IOptions<ApiOptions>>()!.Value.MeasurementsUrl = "unreachable";
        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.AppIntegrationConnectionStatus == false), "a failed test still shows connected");

        CloseAll(mainWindow!);
        program.ViewModel.AppIntegrationConnectionStatus = null;
        await Task.Delay(2500);
        Assert.Null(program.ViewModel.AppIntegrationConnectionStatus);
    }
}
