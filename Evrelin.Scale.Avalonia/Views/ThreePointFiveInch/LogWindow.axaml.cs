/*
 * Log window bound to LogWindowViewModel; it loads its XAML and closes itself when the XAML-wired
 * HandleClose handler fires.
 */
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class LogWindow : ReactiveWindow<LogWindowViewModel>
{
    public LogWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        this.WhenActivated(disposables => { });
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        Close();
    }    
}
