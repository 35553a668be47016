/*
 * Builds the main ten-inch window on top of the log-reading inputs base class. Each time the
 * window is activated, it wires the base class's input-box handlers with the activation's
 * disposables. The constructor initialises the inputs view before it loads the XAML. It then
 * applies the custom scale factor and the Linux display size in the same way as the error window.
 */
using System;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class MainWindow
    : MainWindowLogReadingInputs
{
    public MainWindow()
    {
        this.InitialiseLogReadingInputsView();
        this.InitializeComponent();
        this.PlatformSpecificQuirks();
    }
    
    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
            this.HandleInputBoxEventHandlers(disposables);
        });
        AvaloniaXamlLoader.Load(this);
    }
    
    private void PlatformSpecificQuirks()
    {
        var scale = AvaloniaHelper.TryDetermineCustomScaleFactor();
        if (scale.HasValue)
        {
            this.ConfigureCustomScale(scale.Value);
        }
        
        if (OperatingSystemHelper.OperatingSystem is KnownOperatingSystem.Linux)
        {
            this.ConfigureSize(Constants.TenInchDisplaySize);
        }
    }

    private void HandleRestartDevices(object? sender, RoutedEventArgs e)
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        
        // The restart button does nothing beyond this call, and the click is ignored when there is
        // no view model.
        viewModel.StopInactive();
    }
}
