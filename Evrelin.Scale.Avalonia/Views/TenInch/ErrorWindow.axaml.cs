/*
 * Displays the error screen and adapts it to the platform when it is built. A custom scale factor
 * is applied when one can be determined, and on Linux the window is sized to the ten-inch display
 * size.
 */
using System;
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

public class ErrorWindow
    : ReactiveWindow<ErrorWindowViewModel>
{
    public ErrorWindow()
    {
        this.InitializeComponent();
        this.PlatformSpecificQuirks();
    }
    
    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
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
        
        // The size is forced only on Linux; on other systems the window keeps whatever size it
        // otherwise gets.
        if (OperatingSystemHelper.OperatingSystem is KnownOperatingSystem.Linux)
        {
            this.ConfigureSize(Constants.TenInchDisplaySize);
        }
    }
}
