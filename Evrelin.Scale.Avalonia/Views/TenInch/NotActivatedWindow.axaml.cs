/*
 * A window that centres itself when opened and otherwise only loads its XAML; its activation
 * callback registers no handlers or disposables and it has no close handler.
 */
using System;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Interactivity;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class NotActivatedWindow : ReactiveWindow<NotActivatedWindowViewModel>
{
    public NotActivatedWindow()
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
        this.WhenActivated(disposables => { return; });
        AvaloniaXamlLoader.Load(this);
    }
}
