/*
 * A settings window that saves app settings through the view model each time a bound control
 * reports a change, routing every save through one DebounceDispatcher with an interval taken from
 * ThrottlingOptions. Removing the device from the account runs on the thread pool. The window
 * centres itself when opened and closes from HandleClose.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Interactivity;
using Avalonia.Threading;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;
using Splat;
using Microsoft.Extensions.Options;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi;
using Evrelin.Scale.Avalonia.Helpers;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class SettingsWindow : ReactiveWindow<SettingsWindowViewModel>
{
    private readonly ThrottlingOptions throttlingOptions;
    private readonly DebounceDispatcher appSettingsThrottler;

    public SettingsWindow()
    {
        // Resolved once at construction from the Splat locator, so the interval is fixed for the
        // life of the window.
        throttlingOptions = Locator.Current.GetRequiredService<IOptions<ThrottlingOptions>>().Value;
        appSettingsThrottler = new DebounceDispatcher();
        
        InitializeComponent();
    }

    public void RemoveTeam(object? sender, RoutedEventArgs e)
    {
        var viewModel = ViewModel;

        if (viewModel is null)
            return;

        // The task is discarded, so the click handler returns at once and no exception from the
        // removal is observed here.
        _ = Task.Run(viewModel.RemoveDeviceFromAccountAsync);
    }

    protected override void OnOpened(EventArgs e)
    {
        this.CenterScreenOrOwner();
        base.OnOpened(e);
    }

    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
            return;
        });
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleClose(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
    {
        Close();
    }

    private void HandleAppSettingChanged(object? sender, RoutedEventArgs args)
    {
        // Both overloads pass the same interval, action and ApplicationIdle priority to the one
        // shared throttler, so changes from toggle-style controls and selection lists feed a
        // single save.
        appSettingsThrottler.Throttle(
            throttlingOptions.SaveAppSettings,
            (_) => ViewModel?.SaveAppSettings(),
            DispatcherPriority.ApplicationIdle);
    }
    
    private void HandleAppSettingChanged(object? sender, SelectionChangedEventArgs args)
    {
        appSettingsThrottler.Throttle(
            throttlingOptions.SaveAppSettings,
            (_) => ViewModel?.SaveAppSettings(),
            DispatcherPriority.ApplicationIdle);
    }
}
