using System.IO.Compression;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Tests.ModelSwitcher;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>
/// Updates from the server stand-in's CDN: the main window's check at activation and its Update button, and the hub's deploy command.
/// The built updater extracts the release into a temp folder and starts its app, a script that leaves a marker file.
/// </summary>
[Collection(KeyFileCollection.Name)]
public sealed class UpdateTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("update-").FullName;
    private readonly StubServer stub = new();
    private readonly GuiProgram program;
    private readonly ObservedLifetime lifetime = new() { ShutdownMode = ShutdownMode.OnExplicitShutdown };
    private readonly IApplicationLifetime? previousLifetime = Application.Current!.ApplicationLifetime;

    public UpdateTests()
    {
        program = new GuiProgram(serverUrl: stub.Url, userSettings: $$"""
            { "Updater": {
                "DownloadDirectory": "{{Downloads}}", "ExtractLocation": "{{App}}", "App": "{{App}}/app.sh",
                "UpdateApp": "{{Path.Combine(AppContext.BaseDirectory, "Evrelin.Scale.Updater")}}" } }
            """);
        UseLifetime(lifetime);
    }

    private string Downloads => Path.Combine(folder, "downloads");

    private string App => Path.Combine(folder, "app");

    private string Marker => Path.Combine(App, "restarted.txt");

    public void Dispose()
    {
        UseLifetime(previousLifetime);
        program.Dispose();
        stub.Dispose();
        Directory.Delete(folder, true);
    }

    /// <summary>A release archive in the stand-in's releases folder: the app under publish/, a script writing the marker.</summary>
    private void Release(string version)
    {
        using var zip = ZipFile.Open(Path.Combine(stub.Releases, $"4DScale-{RuntimeInformation.RuntimeIdentifier}-{version}.zip"), ZipArchiveMode.Create);
        using var writer = new StreamWriter(zip.CreateEntry("publish/app.sh").Open());
        writer.Write($"#!/bin/sh\necho {version} > \"$(dirname \"$0\")/restarted.txt\"\n");
    }

    [AvaloniaFact]
    public async Task A_newer_release_is_downloaded_and_the_update_button_starts_the_updater_which_restarts_the_app()
    {
        Release("99.0.0");
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(() => CloseAll(main));

        var update = main.GetVisualDescendants().OfType<Button>().Single(button => button.Content as string == "Update");
        Assert.True(await GuiProgram.WaitUntil(() => update.IsVisible), "the newer release was not offered");
        Assert.True(File.Exists(Path.Combine(Downloads, $"4DScale-{RuntimeInformation.RuntimeIdentifier}-99.0.0.zip")));

        update.Command!.Execute(null);

        Assert.True(await GuiProgram.WaitUntil(() => lifetime.ShutDown), "the app did not close for the updater");
        Assert.True(await GuiProgram.WaitUntil(() => File.Exists(Marker)), "the updater did not restart the app");
        Assert.Equal("99.0.0", File.ReadAllText(Marker).Trim());
    }

    [AvaloniaFact]
    public async Task An_older_release_changes_nothing()
    {
        Release("0.1.0");
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(() => CloseAll(main));

        Assert.True(await GuiProgram.WaitUntil(() => program.ViewModel.LogItems.Any(item => item.Text.Contains("*newer* than the latest public release 0.1.0"))));
        Assert.False(program.ViewModel.ShouldUpdate);
        Assert.False(Directory.Exists(Downloads));
    }

    [AvaloniaFact]
    public async Task A_deploy_command_from_the_hub_installs_the_requested_release_even_an_older_one()
    {
        Release("0.1.0");
        var main = program.ShowMainWindow(DisplaySize.Ten);
        using var close = Disposable.Create(() => CloseAll(main));
        var serial = program.ViewModel.MachineId.Crc;
        Assert.True(await GuiProgram.WaitUntil(() => stub.DeviceAsync(serial).Result is not null), "the device did not register");

        await stub.CommandAsync(serial, "deploy", "version=0.1.0");

        Assert.True(await GuiProgram.WaitUntil(() => lifetime.ShutDown), "the app did not close for the updater");
        Assert.True(await GuiProgram.WaitUntil(() => File.Exists(Marker)), "the updater did not restart the app");
        Assert.Equal("0.1.0", File.ReadAllText(Marker).Trim());
    }

    /// <summary>The desktop lifetime the app closes through: it records the shutdown instead of ending the test host's UI thread.</summary>
    private sealed class ObservedLifetime : ClassicDesktopStyleApplicationLifetime, IClassicDesktopStyleApplicationLifetime
    {
        public bool ShutDown { get; private set; }

        public new void Shutdown(int exitCode = 0) => ShutDown = true;
    }
}
