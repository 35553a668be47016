using System.Net;
using System.Net.Sockets;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Tests.ModelSwitcher;
using EvnoLia.Net.Http.Models;
using Splat;

namespace Evrelin.Scale.Tests.Gui;

[Collection(KeyFileCollection.Name)]
public sealed class MainWindowTests : IDisposable
{
    // The hub address is a listener on this machine; the ping target is this machine.
    private readonly TcpListener hub = new(IPAddress.Loopback, 0);
    private readonly TcpListener rest = new(IPAddress.Loopback, 0);

    // The program opens one main window whose view model lives as long as it: each test registers the program anew and closes its window.
    private MainWindowViewModel RegisterProgram()
    {
        File.Delete(KeyFileBackup.KeyFilePath);
        hub.Start();
        rest.Start();
        var hubUrl = $"http://127.0.0.1:{((IPEndPoint)hub.LocalEndpoint).Port}";
        var restUrl = $"http://127.0.0.1:{((IPEndPoint)rest.LocalEndpoint).Port}";
        var folder = Directory.CreateTempSubdirectory("gui-").FullName;

        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "appsettings.*json")
                     .Where(file => !file.EndsWith("User.json") && !file.EndsWith("HardwareCalibration.json") && !file.EndsWith("Overrides.json")))
        {
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        File.WriteAllText(Path.Combine(folder, "appsettings.HardwareCalibration.json"),
            """{ "Container": { "Unit": "Centimeters", "X": 50.0, "Y": 50.0, "Z": 50.0 } }""");
        File.WriteAllText(Path.Combine(folder, "appsettings.Overrides.json"), $$"""
            {
              "AppIntegration": { "UseSimulatedDevices": true },
              "Timer": { "CheckNetworkConnectionInterval": "00:00:00.500" },
              "Api": { "MeasurementsUrl": "{{restUrl}}", "WeighingServiceUrl": "{{restUrl}}", "HubUrl": "{{hubUrl}}", "PingAddress": "127.0.0.1" },
              "Updater": { "ApiUrl": "{{hubUrl}}/cdn" }
            }
            """);

        Bootstrapper.Register(Locator.CurrentMutable, Locator.Current, AppConfigurationBuilder.BuildConfiguration(folder));
        return Locator.Current.GetService<MainWindowViewModel>()!;
    }

    public void Dispose()
    {
        hub.Stop();
        rest.Stop();
    }

    private static async Task<bool> WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(50);
        }

        return condition();
    }

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task The_main_window_shows_live_readings_from_the_simulated_devices(DisplaySize size)
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = size;
        var viewModel = RegisterProgram();
        var window = ViewFactory.MainWindow(view => view.DataContext = viewModel);
        window.Show();
        using var closeWindow = Disposable.Create(window.Close);

        string[] Texts() => window.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text ?? string.Empty).ToArray();

        Assert.True(await WaitUntil(() => viewModel.Weight is not null && viewModel.Dimensions is not null && viewModel.DimensionalWeight is not null));
        var shownWeight = viewModel.Weight!.FormattedValueAndUnit;
        Assert.True(await WaitUntil(() => Texts().Contains(viewModel.Weight!.FormattedValueAndUnit)));
        Assert.True(await WaitUntil(() => viewModel.Weight!.FormattedValueAndUnit != shownWeight), "the weight on screen never changed");
        Assert.Contains(Texts(), text => text.StartsWith("Dimensional weight "));
    }

    [AvaloniaFact]
    public async Task The_hub_the_weighing_service_and_the_ping_target_are_the_addresses_from_the_settings()
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = DisplaySize.Ten;
        var viewModel = RegisterProgram();
        var window = ViewFactory.MainWindow(view => view.DataContext = viewModel);
        window.Show();
        using var closeWindow = Disposable.Create(window.Close);

        var hubConnection = hub.AcceptTcpClientAsync();
        Assert.True(await WaitUntil(() => hubConnection.IsCompleted), "the hub client never called the configured hub");
        Assert.True(await WaitUntil(() => viewModel.NetworkConnectionState == Evrelin.Scale.Enums.ConnectionState.Connected));

        hubConnection.Result.Dispose();

        var restConnection = rest.AcceptTcpClientAsync();
        _ = viewModel.ResolveBarcodeProducts(new AuthToken("Bearer", "key"), "012345678905");
        Assert.True(await WaitUntil(() => restConnection.IsCompleted), "the products were not asked of the configured weighing service");
        using var request = new StreamReader(restConnection.Result.GetStream());
        Assert.EndsWith("/products/by-barcode/012345678905 HTTP/1.1", await request.ReadLineAsync());
        restConnection.Result.Dispose();
    }

    [AvaloniaFact]
    public void The_error_app_shows_the_error_of_the_failed_start()
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = DisplaySize.Ten;
        var lifetime = new ClassicDesktopStyleApplicationLifetime();
        var errorApp = new ErrorApp { ApplicationLifetime = lifetime }
            .UseException(new ApplicationException("Missing required settings file 'appsettings.Model.Regular.json'"));

        errorApp.OnFrameworkInitializationCompleted();
        lifetime.MainWindow!.Show();

        Assert.Contains(lifetime.MainWindow.GetVisualDescendants().OfType<TextBlock>(),
            text => text.Text == "Missing required settings file 'appsettings.Model.Regular.json'");
        lifetime.MainWindow.Close();
    }
}
