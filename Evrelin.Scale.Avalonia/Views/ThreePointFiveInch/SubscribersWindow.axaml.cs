/*
 * Shows the subscribers screen bound to its view model; its code only loads the XAML and closes
 * the window from the close button, with an empty activation block.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class SubscribersWindow
    : ReactiveWindow<SubscribersWindowViewModel>
{
    public SubscribersWindow()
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

    private void HandleClose(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
