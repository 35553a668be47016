/*
 * A window that shows a QR code view model, centres itself when opened and closes from
 * HandleClose; it sets up no activation logic at all.
 */
using System;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Interactivity;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class QrCodeWindow : ReactiveWindow<QrCodeWindowViewModel>
{
    public QrCodeWindow()
    {
        InitializeComponent();
    }

    protected override void OnOpened(EventArgs e)
    {
        this.CenterScreenOrOwner();
        base.OnOpened(e);
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
