/*
 * Error window bound to ErrorWindowViewModel; it loads its XAML and registers an empty activation
 * block.
 */
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class ErrorWindow : ReactiveWindow<ErrorWindowViewModel>
{
    public ErrorWindow()
    {
        InitializeComponent();
    }
        
    private void InitializeComponent()
    {
        this.WhenActivated(disposables => { });
        AvaloniaXamlLoader.Load(this);
    }
}
