/*
 * Displays the not-activated screen bound to its view model; it only loads its XAML, has no
 * handlers and registers nothing on activation.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class NotActivatedWindow
    : ReactiveWindow<NotActivatedWindowViewModel>
{
    public NotActivatedWindow()
    {
        this.InitializeComponent();
    }
    
    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
        });
        AvaloniaXamlLoader.Load(this);
    }
}
