using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Tests.ModelSwitcher;
using ReactiveUI;
using Splat;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>
/// The networking windows over the program's own registrations: on this Linux machine the Wi-Fi service runs its shipped
/// scripts against the wpa_cli, iw and ip stand-ins of stubs/wifi-tool (first on PATH), over a state folder of the test's own.
/// </summary>
[Collection(KeyFileCollection.Name)]
public sealed class NetworkingWindowTests : IDisposable
{
    private static readonly string WifiTool = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/wifi-tool"));

    private readonly string? path = Environment.GetEnvironmentVariable("PATH");
    private readonly string state = Directory.CreateTempSubdirectory("wifi-tool-").FullName;
    private readonly GuiProgram program;

    public NetworkingWindowTests()
    {
        File.WriteAllText(Path.Combine(state, "networks"),
            "80:2a:a8:03:5b:38\t2437\t-49\t[WPA2-PSK-CCMP][ESS]\tOffice\toffice-secret\n92:2a:a8:03:5b:39\t2412\t-78\t[ESS]\tGuest\t\n");
        // The scan script waits 5 s for the scan results: a sleep that returns at once keeps the test short.
        var sleep = Path.Combine(Directory.CreateDirectory(Path.Combine(state, "bin")).FullName, "sleep");
        File.WriteAllText(sleep, "#!/bin/bash\n");
        File.SetUnixFileMode(sleep, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("WIFI_TOOL_STATE", state);
        Environment.SetEnvironmentVariable("PATH", $"{WifiTool}:{Path.GetDirectoryName(sleep)}:{path}");

        program = new GuiProgram();
    }

    public void Dispose()
    {
        program.Dispose();
        Environment.SetEnvironmentVariable("PATH", path);
        Environment.SetEnvironmentVariable("WIFI_TOOL_STATE", null);
        // The main window's network check keeps running after the test, as in the program: one may still be writing the state.
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                Directory.Delete(state, true);
                return;
            }
            catch (IOException) when (attempt < 20)
            {
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// Opens the Wi-Fi window as <c>PerformNetworkingCodeWorkflowAsync</c> does, the main window's view model as its network view.
    /// Its dialogs take the last open window as their owner; the headless lifetime lists none, so it stands as the main window.
    /// </summary>
    private Window OpenNetworking()
    {
        var viewModel = Locator.Current.GetRequiredService<NetworkingWindowViewModel>();
        viewModel.NetworkView = program.ViewModel;
        var window = ViewFactory.Networking();
        window.ViewModel = viewModel;
        window.DataContext = viewModel;
        return GuiProgram.ShowAsMainWindow(window);
    }

    private static Window? Prompt(Window networking) => networking.OwnedWindows.FirstOrDefault(window => window is IDialogResultProvider<string>);

    private static async Task<Window> PickAsync(Window networking, string ssid)
    {
        Assert.True(await GuiProgram.WaitUntil(() => Texts(networking).Contains(ssid)), $"the network list never showed {ssid}");
        var list = networking.GetVisualDescendants().OfType<ListBox>().Single();
        list.SelectedItem = list.Items.OfType<WifiNetwork>().Single(network => network.SSID == ssid);
        Assert.True(await GuiProgram.WaitUntil(() => Prompt(networking) is not null), "no password prompt");
        return Prompt(networking)!;
    }

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task Picking_a_secured_network_asks_its_password_connects_and_shows_it_as_the_current_network(DisplaySize size)
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = size;
        var networking = OpenNetworking();
        using var close = Disposable.Create(networking.Close);
        Assert.True(await GuiProgram.WaitUntil(() => Texts(networking).Contains("Current network: Not connected")));

        var prompt = await PickAsync(networking, "Office");
        using var closePrompt = Disposable.Create(prompt.Close);
        Assert.Contains("Password for Office", Texts(prompt));
        prompt.KeyTextInput("office-secret");
        Click(prompt, "Connect");

        Assert.True(await GuiProgram.WaitUntil(() => Prompt(networking) is null), "the prompt stayed open");
        Assert.True(await GuiProgram.WaitUntil(() => Texts(networking).Contains("Current network: Office")), "the network is not shown as the current one");
    }

    [AvaloniaFact]
    public async Task The_prompt_wants_a_password_and_when_cancelled_nothing_is_connected()
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = DisplaySize.Ten;
        var networking = OpenNetworking();
        using var close = Disposable.Create(networking.Close);

        var prompt = await PickAsync(networking, "Office");
        using var closePrompt = Disposable.Create(prompt.Close);
        prompt.KeyTextInput("  ");
        Click(prompt, "Connect");
        Assert.Same(prompt, Prompt(networking));

        Click(prompt, "Cancel");
        Assert.True(await GuiProgram.WaitUntil(() => Prompt(networking) is null));
        await Task.Delay(1000); // a connection attempt would have added the network to wpa_supplicant's list by now
        Assert.Empty(File.ReadAllText(Path.Combine(state, "config")));
    }

    [AvaloniaFact]
    public async Task On_linux_the_main_windows_network_button_opens_the_system_networking_window()
    {
        Assert.Equal(KnownOperatingSystem.Linux, OperatingSystemHelper.OperatingSystem);
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var closeMain = Disposable.Create(main.Close);

        program.ViewModel.HandleShowNetworking();

        Assert.True(await GuiProgram.WaitUntil(() => main.OwnedWindows.Count == 1), "no window opened");
        using var closeSystemNetworking = Disposable.Create(main.OwnedWindows[0].Close);
        Assert.IsAssignableFrom<IViewFor<SystemNetworkingWindowViewModel>>(main.OwnedWindows[0]);
    }
}
