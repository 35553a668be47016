/*
 * Creates the window for each screen of the app, choosing between the 3.5-inch and 10-inch view
 * sets from the constant display size. Each call constructs a new window. Only MainWindow and
 * Error take a callback that configures the window before it is returned. Several screens exist
 * only for the 10-inch size. Any size without a view throws a NotSupportedException from
 * Unsupported, whose message names the size and the calling method.
 */
using Avalonia.Controls;
using Avalonia.ReactiveUI;

using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.ViewModels;

using System.Runtime.CompilerServices;

namespace Evrelin.Scale.Avalonia.Factories;

public static class ViewFactory
{
    public static ReactiveWindow<MainWindowViewModel> MainWindow(
        Action<Window>? configure
    )
    {
        // The local is declared with the base window type so that the switch arms, which are
        // distinct view classes, share one result type.
        ReactiveWindow<MainWindowViewModel> window = Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.MainWindow(),
            DisplaySize.Ten => new Views.TenInch.MainWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
        // The callback runs after construction, so it sees a fully built window before the caller
        // receives it.
        configure?.Invoke(window);
        return window;
    }

    public static ReactiveWindow<ErrorWindowViewModel> Error(
        Action<Window>? configure
    )
    {
        // Uses the same size dispatch as MainWindow, with the error views.
        ReactiveWindow<ErrorWindowViewModel> window = Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.ErrorWindow(),
            DisplaySize.Ten => new Views.TenInch.ErrorWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
        configure?.Invoke(window);
        return window;
    }

    /// <summary>
    /// From here on the factories take no configure callback, so callers set up the returned window
    /// themselves.
    /// </summary>
    public static ReactiveWindow<LogWindowViewModel> Log()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.LogWindow(),
            DisplaySize.Ten => new Views.TenInch.LogWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<SubscribersWindowViewModel> Subscribers()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.SubscribersWindow(),
            DisplaySize.Ten => new Views.TenInch.SubscribersWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<NetworkingWindowViewModel> Networking()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.NetworkingWindow(),
            DisplaySize.Ten => new Views.TenInch.NetworkingWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<NetworkingPasswordPromptWindowViewModel> NetworkingPasswordPrompt()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.NetworkingPasswordPromptWindow(),
            DisplaySize.Ten => new Views.TenInch.NetworkingPasswordPromptWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<SystemNetworkingWindowViewModel> SystemNetworking()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.SystemNetworkingWindow(),
            DisplaySize.Ten => new Views.TenInch.SystemNetworkingWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<SettingsWindowViewModel> Settings()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.SettingsWindow(),
            DisplaySize.Ten => new Views.TenInch.SettingsWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<QrCodeWindowViewModel> QrCode()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => new Views.ThreePointFiveInch.QrCodeWindow(),
            DisplaySize.Ten => new Views.TenInch.QrCodeWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    /// <summary>
    /// Returns one window instance twice: once typed as the window and once as the
    /// ICalibrateDevicesView it implements.
    /// </summary>
    public static (ReactiveWindow<CalibrateDevicesWindowViewModel> Window, ICalibrateDevicesView View) CalibrateDevices()
    {
        // The Lazy builds the window on the first read of Value, so both tuple fields get the same
        // instance, and no window is built when the size throws.
        var calibrateDevicesWindow = new Lazy<Views.TenInch.CalibrateDevicesWindow>(() => new Views.TenInch.CalibrateDevicesWindow());
        // Only the 10-inch size has this view; the 3.5-inch size throws.
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.Ten => (calibrateDevicesWindow.Value, calibrateDevicesWindow.Value),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    /// <summary>
    /// This factory and the next three support only the 10-inch size.
    /// </summary>
    public static ReactiveWindow<InactivityPromptWindowViewModel> InactivityPrompt()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.Ten => new Views.TenInch.InactivityPromptWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<OrderPackagesWindowViewModel> OrderPackages()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.Ten => new Views.TenInch.OrderPackagesWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<ProductsWindowViewModel> Products()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.Ten => new Views.TenInch.ProductsWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<ErrorPromptWindowViewModel> ErrorPrompt()
    {
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.Ten => new Views.TenInch.ErrorPromptWindow(),
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    public static ReactiveWindow<NotActivatedWindowViewModel> NotActivated()
    {
        // Each local function makes a fresh Lazy that is read at once, so only the window for the
        // matching size is constructed.
        Lazy<Views.TenInch.NotActivatedWindow> NewNotActivatedWindow() => new(() => new Views.TenInch.NotActivatedWindow());
        Lazy<Views.ThreePointFiveInch.NotActivatedWindow> NewNotActivatedWindow35() => new(() => new Views.ThreePointFiveInch.NotActivatedWindow());
        return Constants.ViewDisplaySize switch
        {
            DisplaySize.ThreePointFive => NewNotActivatedWindow35().Value,
            DisplaySize.Ten => NewNotActivatedWindow().Value,
            _ => throw Unsupported(Constants.ViewDisplaySize)
        };
    }

    /// <summary>
    /// CallerMemberName fills view with the name of the factory method that threw, for example "for
    /// Products!". The size text comes from its DisplayAttribute through Display; with no
    /// attribute, that part of the message is empty.
    /// </summary>
    static Exception Unsupported(DisplaySize size, [CallerMemberName] string view = null!)
        => new NotSupportedException($"Unsupported display size {size.Display()} for {view}!");
}
