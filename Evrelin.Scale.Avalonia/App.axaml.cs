/*
 * Starts the Avalonia application. Display size detection runs before the XAML markup loads. Once
 * the framework is ready, a desktop lifetime gets a main window whose data context is a view model
 * resolved from the Splat locator.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Splat;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia;

public class App : Application
{
    public override void Initialize()
    {
        AvaloniaHelper.DetectDisplaySize();

        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Other lifetimes, such as single-view, get no main window here.
        if (this.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var viewModel = Locator.Current.GetRequiredService<MainWindowViewModel>();

            desktop.MainWindow = ViewFactory.MainWindow(
                view =>
                { 
                    view.DataContext = viewModel;
                });
        }

        base.OnFrameworkInitializationCompleted();
    }
}
