/*
 * Shows the log view, centred on the screen or on its owner once it opens, and closes from its
 * close button; the activation block is empty, so nothing is tied to the window's lifetime.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class LogWindow
    : ReactiveWindow<LogWindowViewModel>
{
    public LogWindow()
    {
        this.InitializeComponent();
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
        });
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
