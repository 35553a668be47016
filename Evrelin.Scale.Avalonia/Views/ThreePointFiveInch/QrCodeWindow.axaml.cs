/*
 * Displays the QR code screen bound to its view model; it loads its XAML and closes from the close
 * button, with no activation block at all.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class QrCodeWindow
    : ReactiveWindow<QrCodeWindowViewModel>
{
    public QrCodeWindow()
    {
        this.InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
