using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Tests.ModelSwitcher;
using Splat;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>
/// The GUI program registered as its start registers it (<see cref="Bootstrapper.Register"/>), from its shipped settings
/// copied into a folder of its own, with the simulated devices, a calibrated container and every server address on this machine:
/// the hub and the REST API are listeners here that nothing answers, unless <paramref name="serverUrl"/> names a server.
/// The program opens one main window whose view model lives as long as it: each test registers the program anew and closes its windows.
/// Tests that use it belong to the <see cref="KeyFileCollection"/> (the program reads the hardware key file, which this deletes).
/// </summary>
public sealed class GuiProgram : IDisposable
{
    public readonly TcpListener Hub = new(IPAddress.Loopback, 0);
    public readonly TcpListener Rest = new(IPAddress.Loopback, 0);
    public readonly string Folder = Directory.CreateTempSubdirectory("gui-").FullName;

    public GuiProgram(string? userSettings = null, bool calibrated = true, string? serverUrl = null)
    {
        if (File.Exists(KeyFileBackup.KeyFilePath)) File.Delete(KeyFileBackup.KeyFilePath);
        Hub.Start();
        Rest.Start();
        var hubUrl = serverUrl ?? $"http://127.0.0.1:{((IPEndPoint)Hub.LocalEndpoint).Port}";
        var restUrl = serverUrl ?? $"http://127.0.0.1:{((IPEndPoint)Rest.LocalEndpoint).Port}";

        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "appsettings.*json")
                     .Where(file => !file.EndsWith("User.json") && !file.EndsWith("HardwareCalibration.json") && !file.EndsWith("Overrides.json")))
        {
            File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
        }

        if (calibrated)
        {
            File.WriteAllText(Path.Combine(Folder, "appsettings.HardwareCalibration.json"),
                """{ "Container": { "Unit": "Centimeters", "X": 50.0, "Y": 50.0, "Z": 50.0 } }""");
        }

        File.WriteAllText(Path.Combine(Folder, "appsettings.Overrides.json"), $$"""
            {
              "AppIntegration": { "UseSimulatedDevices": true },
              "Timer": { "CheckNetworkConnectionInterval": "00:00:00.500" },
              "Api": { "MeasurementsUrl": "{{restUrl}}", "WeighingServiceUrl": "{{restUrl}}", "HubUrl": "{{hubUrl}}", "PingAddress": "127.0.0.1" },
              "Updater": { "ApiUrl": "{{hubUrl}}/cdn" }
            }
            """);

        if (userSettings is not null)
        {
            File.WriteAllText(Path.Combine(Folder, "appsettings.User.json"), userSettings);
        }

        Bootstrapper.Register(Locator.CurrentMutable, Locator.Current, AppConfigurationBuilder.BuildConfiguration(Folder));
        ViewModel = Locator.Current.GetService<MainWindowViewModel>()!;
    }

    public MainWindowViewModel ViewModel { get; }

    public void Dispose()
    {
        Hub.Stop();
        Rest.Stop();
        Directory.Delete(Folder, true);
    }

    /// <summary>Opens the main window at <paramref name="size"/> as the program does, as the desktop's main window.</summary>
    public Window ShowMainWindow(DisplaySize size)
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = size;
        return ShowAsMainWindow(ViewFactory.MainWindow(view => view.DataContext = ViewModel));
    }

    /// <summary>
    /// Shows <paramref name="window"/> as the desktop's main window: the program's dialogs take it as their owner. The headless
    /// platform starts the application without a desktop lifetime and takes none afterwards but through Avalonia's own field.
    /// </summary>
    public static Window ShowAsMainWindow(Window window)
    {
        if (Application.Current!.ApplicationLifetime is not ClassicDesktopStyleApplicationLifetime desktop)
        {
            UseLifetime(desktop = new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown });
            // It keeps the list of the open windows, as its start does: a dialog takes the last one as its owner.
            typeof(ClassicDesktopStyleApplicationLifetime).GetMethod("SubscribeGlobalEvents", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(desktop, null);
        }

        desktop.MainWindow = window;
        window.Show();
        return window;
    }

    /// <summary>Makes <paramref name="lifetime"/> the application's lifetime, through Avalonia's own field.</summary>
    public static void UseLifetime(IApplicationLifetime? lifetime)
        => typeof(Application).GetField("_applicationLifetime", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(Application.Current, lifetime);

    /// <summary>The window of that type that <paramref name="main"/> owns, or one of its dialogs owns, once it opened.</summary>
    public static async Task<TWindow> Opened<TWindow>(Window main) where TWindow : Window
    {
        IEnumerable<Window> Owned(Window owner) => owner.OwnedWindows.SelectMany(window => Owned(window).Prepend(window));

        Assert.True(await WaitUntil(() => Owned(main).OfType<TWindow>().Any()), $"no {typeof(TWindow).Name} opened");
        return Owned(main).OfType<TWindow>().Single();
    }

    /// <summary>Closes the windows <paramref name="main"/> owns, then <paramref name="main"/>.</summary>
    public static void CloseAll(Window main)
    {
        foreach (var owned in main.OwnedWindows.ToArray())
        {
            CloseAll(owned);
        }

        main.Close();
    }

    /// <summary>The texts the window shows.</summary>
    public static string[] Texts(Window window)
    {
        window.UpdateLayout();
        return window.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text ?? string.Empty).ToArray();
    }

    /// <summary>Clicks the enabled button that shows <paramref name="content"/>.</summary>
    public static void Click(Window window, string content)
    {
        window.GetVisualDescendants().OfType<Button>().Single(button => Equals(button.Content, content) && button.IsEffectivelyEnabled)
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>Runs the UI thread's jobs until <paramref name="condition"/> holds, for up to 10 s.</summary>
    public static async Task<bool> WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(50);
        }

        return condition();
    }
}
