/*
 * Lets the user pick a product and closes with the view model's SelectedProduct as the result, or
 * with no result through HandleClose. While the window is active, a LostFocus handler keeps
 * pulling focus back to the TextBox named InputBox, and a disposable removes that handler on
 * deactivation. The control is found by name on every use, so a missing InputBox throws
 * NullReferenceException at the null-forgiving calls.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Interactivity;
using ReactiveUI;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class ProductsWindow : ReactiveWindow<ProductsWindowViewModel>
{
    public ProductsWindow()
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
            HandleInputBoxEventHandlers(disposables);
        });
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// The handler is attached before focusing, and the removal is registered so that deactivation
    /// detaches it again.
    /// </summary>
    private void HandleInputBoxEventHandlers(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        AddInputBoxEventHandlers();
        FocusInputBox();
        Disposable.Create(RemoveInputBoxEventHandlers).DisposeWith(disposables);
    }

    private TextBox? GetInputBoxControl => this.FindControl<TextBox>("InputBox");

    private void OnInputBoxLostFocusEventHandler(object? sender, RoutedEventArgs args)
    {
        FocusInputBox();
    }

    private void AddInputBoxEventHandlers()
    {
        GetInputBoxControl!.LostFocus += OnInputBoxLostFocusEventHandler;
    }

    private void RemoveInputBoxEventHandlers()
    {
        GetInputBoxControl!.LostFocus -= OnInputBoxLostFocusEventHandler;
    }

    private void FocusInputBox()
    {
        GetInputBoxControl!.Focus();
    }

    private void HandleSelectedProduct(object? sender, RoutedEventArgs e)
    {
        // The result is null when there is no view model or no selection.
        Close(ViewModel?.SelectedProduct);
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
