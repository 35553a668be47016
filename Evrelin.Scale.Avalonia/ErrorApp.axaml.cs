/*
 * Avalonia application shown instead of the main app when startup fails. UseException stores the
 * exception before the framework starts, and Initialize detects the display size and then loads
 * the XAML. Once the framework is ready, a desktop lifetime gets an error window whose data
 * context carries the exception's message and stack trace.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia;

[SuppressMessage("ReSharper", "UnusedMember.Global")]
public class ErrorApp : Application
{
    public Exception? Exception { get; private set; }
    
    public ErrorApp UseException(Exception exception)
    {
        Exception = exception;
        return this;
    }

    public override void Initialize()
    {
        AvaloniaHelper.DetectDisplaySize();
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // A window is created only under a classic desktop lifetime; any other lifetime finishes
        // initialisation without one.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var viewModel = MapErrorWindowViewModel();

            desktop.MainWindow = ViewFactory.Error(view =>
            {
                view.DataContext = viewModel;
            });
        }

        base.OnFrameworkInitializationCompleted();
    }

    private ErrorWindowViewModel? MapErrorWindowViewModel()
    {
        var exception = Exception;
        
        // With no exception set, the view model is still built, with Error and StackTrace both
        // null.
        return new ErrorWindowViewModel
        {
            Error = exception?.Message,
            StackTrace = exception?.StackTrace
        };
    }
}
