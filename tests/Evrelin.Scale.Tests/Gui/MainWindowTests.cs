using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Tests.ModelSwitcher;
using EvnoLia.Net.Http.Models;

namespace Evrelin.Scale.Tests.Gui;

[Collection(KeyFileCollection.Name)]
public sealed class MainWindowTests : IDisposable
{
    private readonly GuiProgram program = new();

    public void Dispose() => program.Dispose();

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task The_main_window_shows_live_readings_from_the_simulated_devices(DisplaySize size)
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = size;
        var viewModel = program.ViewModel;
        var window = ViewFactory.MainWindow(view => view.DataContext = viewModel);
        window.Show();
        using var closeWindow = Disposable.Create(window.Close);

        Assert.True(await GuiProgram.WaitUntil(() => viewModel.Weight is not null && viewModel.Dimensions is not null && viewModel.DimensionalWeight is not null));
        var shownWeight = viewModel.Weight!.FormattedValueAndUnit;
        Assert.True(await GuiProgram.WaitUntil(() => GuiProgram.Texts(window).Contains(viewModel.Weight!.FormattedValueAndUnit)));
        Assert.True(await GuiProgram.WaitUntil(() => viewModel.Weight!.FormattedValueAndUnit != shownWeight), "the weight on screen never changed");
        Assert.Contains(GuiProgram.Texts(window), text => text.StartsWith("Dimensional weight "));
    }

    [AvaloniaFact]
    public async Task The_hub_the_weighing_service_and_the_ping_target_are_the_addresses_from_the_settings()
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = DisplaySize.Ten;
        var viewModel = program.ViewModel;
        var window = ViewFactory.MainWindow(view => view.DataContext = viewModel);
        window.Show();
        using var closeWindow = Disposable.Create(window.Close);

        var hubConnection = program.Hub.AcceptTcpClientAsync();
        Assert.True(await GuiProgram.WaitUntil(() => hubConnection.IsCompleted), "the hub client never called the configured hub");
        Assert.True(await GuiProgram.WaitUntil(() => viewModel.NetworkConnectionState == Evrelin.Scale.Enums.ConnectionState.Connected));

        hubConnection.Result.Dispose();

        var restConnection = program.Rest.AcceptTcpClientAsync();
        _ = viewModel.ResolveBarcodeProducts(new AuthToken("Bearer", "key"), "012345678905");
        Assert.True(await GuiProgram.WaitUntil(() => restConnection.IsCompleted), "the products were not asked of the configured weighing service");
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

    [AvaloniaFact]
    public async Task Throttled_readings_report_a_lone_reading_once_and_a_burst_at_its_first_and_last()
    {
        var throttler = new Evrelin.Scale.Avalonia.Helpers.DebounceDispatcher();
        var reported = new List<int>();

        async Task Pump()
        {
            for (var i = 0; i < 8; i++)
            {
                Dispatcher.UIThread.RunJobs();
                await Task.Delay(50);
            }
        }

        throttler.Throttle(100, _ => reported.Add(1));
        await Pump();
        Assert.Equal([1], reported);

        await Task.Delay(200);
        throttler.Throttle(100, _ => reported.Add(2));
        await Pump();
        throttler.Throttle(100, _ => reported.Add(3));
        throttler.Throttle(100, _ => reported.Add(4));
        await Pump();
        Assert.Equal([1, 2, 4], reported);
    }
}
