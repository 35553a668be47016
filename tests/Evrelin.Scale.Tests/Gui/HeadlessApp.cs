using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Evrelin.Scale.Avalonia;
using Evrelin.Scale.Tests.ModelSwitcher;
using Xunit.Abstractions;

[assembly: AvaloniaTestApplication(typeof(Evrelin.Scale.Tests.Gui.HeadlessApp))]
// The windows' view models keep their devices and timers running after a test, as in the program: one application for all tests.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]
[assembly: TestCollectionOrderer("Evrelin.Scale.Tests.Gui.GuiTestsLast", "Evrelin.Scale.Tests")]

namespace Evrelin.Scale.Tests.Gui;

/// <summary>The program's own <see cref="App"/> on Avalonia's headless platform.</summary>
public static class HeadlessApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions())
        .UseReactiveUI();
}

/// <summary>
/// The GUI's view models go on checking the network with the Wi-Fi scripts after their test: the collection of the GUI tests
/// runs after the others, which put fake network tools on the process's PATH.
/// </summary>
public sealed class GuiTestsLast : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        => testCollections.OrderBy(collection => collection.DisplayName == KeyFileCollection.Name);
}
