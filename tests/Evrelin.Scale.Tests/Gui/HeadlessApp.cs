using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Evrelin.Scale.Avalonia;

[assembly: AvaloniaTestApplication(typeof(Evrelin.Scale.Tests.Gui.HeadlessApp))]
// The windows' view models keep their devices and timers running after a test, as in the program: one application for all tests.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace Evrelin.Scale.Tests.Gui;

/// <summary>The program's own <see cref="App"/> on Avalonia's headless platform.</summary>
public static class HeadlessApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions())
        .UseReactiveUI();
}
