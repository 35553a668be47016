/*
 * Edits app settings on the small display. Each control change hands SaveAppSettings and the
 * configured interval to a shared throttler, which limits how often saves run. Changing the scale
 * type sets a flag, and closing the window then invokes the view model's RestartDevices callback
 * if one is set. Removing the team runs on a thread-pool task that is not awaited.
 */
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Humanizer;
using Microsoft.Extensions.Options;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class SettingsWindow
    : ReactiveWindow<SettingsWindowViewModel>
{
    private readonly ThrottlingOptions throttlingOptions;
    private readonly DebounceDispatcher appSettingsThrottler;
    
    /// <summary>
    /// Once set, this flag stays true for the window's lifetime, so closing still restarts devices
    /// even if the scale type was changed back.
    /// </summary>
    private bool scaleTypeChanged; 
    
    public SettingsWindow()
    {
        this.throttlingOptions = Splat.Locator.Current.GetRequiredService<IOptions<ThrottlingOptions>>().Value;
        this.appSettingsThrottler = new DebounceDispatcher();
        this.InitializeComponent();
    }
    
    public void RemoveTeam(object? sender, RoutedEventArgs e)
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        Task.Run(viewModel.RemoveDeviceFromAccountAsync);
    }
    
    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
        });
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        this.MaybeRestartDevices();
        this.Close();
    }

    private void MaybeRestartDevices()
    {
        var viewModel = this.ViewModel;
        if (this.scaleTypeChanged && viewModel is not null)
        {
            viewModel.RestartDevices?.Invoke();
        }
    }
    
    private void HandleScaleTypeAppSettingChanged(object? sender, RoutedEventArgs args)
    {
        // A change raised while the window is not active neither sets the flag nor triggers a
        // save.
        if (this.IsActive is false)
        {
            return;
        }
        
        this.scaleTypeChanged = true;
        this.HandleAppSettingChanged(sender, args);
    }

    private void HandleAppSettingChanged(object? sender, RoutedEventArgs args)
    {
        this.appSettingsThrottler.Throttle(
            interval: this.throttlingOptions.SaveAppSettings,
            action: _ => this.ViewModel?.SaveAppSettings());
    }

    /// <summary>
    /// This overload serves selection controls and shares the throttler with the routed-event
    /// overload, so saves from both kinds of control are limited together.
    /// </summary>
    private void HandleAppSettingChanged(object? sender, SelectionChangedEventArgs args)
    {
        this.appSettingsThrottler.Throttle(
            interval: this.throttlingOptions.SaveAppSettings,
            action: _ => this.ViewModel?.SaveAppSettings());
    }
}
