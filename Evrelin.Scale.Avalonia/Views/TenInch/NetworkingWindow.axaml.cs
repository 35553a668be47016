/*
 * A networking window that centres itself when opened and closes from HandleClose; its activation
 * callback registers nothing, so there is nothing to undo on deactivation.
 */
using System;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class NetworkingWindow : ReactiveWindow<NetworkingWindowViewModel>
{
    public NetworkingWindow()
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
}
