/*
 * Runs a modal password prompt whose result is the entered password, or an empty string when
 * dismissed, returned both through Close and through DialogResult. On activation it hooks
 * LostFocus on the PasswordBox so focus always snaps back to it, focuses it, on Linux drops the
 * app window out of full screen, and asks the view model to show a keyboard at a fixed rectangle.
 * Each of these is undone by disposables tied to deactivation. Both buttons end in CloseDialog,
 * which records the result and then posts the actual Close to the UI thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Enums;
using Size = System.Drawing.Size;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class NetworkingPasswordPromptWindow
    : ReactiveWindow<NetworkingPasswordPromptWindowViewModel>, IDialogResultProvider<string>
{
    /// <summary>
    /// Null until a button closes the dialog; an empty string means it was dismissed without
    /// connecting.
    /// </summary>
    public string? DialogResult { get; private set; }

    /// <summary>
    /// Together with size, handed unchanged to the view model's ShowKeyboard; both are
    /// System.Drawing types, not Avalonia geometry.
    /// </summary>
    readonly Point position = new(350, 150);
    readonly Size size = new(1200, 350);

    public NetworkingPasswordPromptWindow()
    {
        InitializeComponent();
    }

    protected override void OnOpened(EventArgs e)
    {
        this.CenterScreenOrOwner();
        base.OnOpened(e);
    }

    /// <summary>
    /// The activation callback runs later than the XAML load, so FindControl can find PasswordBox
    /// when it executes.
    /// </summary>
    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
            AddPasswordBoxEventHandlers();
            FocusPasswordBox();
            DisableFullScreenQuirk();
            ShowKeyboard();
            Disposable.Create(RestoreFullScreenQuirk).DisposeWith(disposables);
            Disposable.Create(HideKeyboard).DisposeWith(disposables);
            Disposable.Create(RemovePasswordBoxEventHandlers).DisposeWith(disposables);
        });
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Looks the control up on every call; if the XAML has no TextBox named PasswordBox, the
    /// null-forgiving callers throw NullReferenceException.
    /// </summary>
    private TextBox? GetPasswordBoxControl => this.FindControl<TextBox>("PasswordBox");

    /// <summary>
    /// Refocusing on every focus loss keeps keyboard input on the password box for as long as the
    /// handler stays attached.
    /// </summary>
    private void OnPasswordBoxLostFocusEventHandler(object? sender, RoutedEventArgs args)
    {
        FocusPasswordBox();
    }

    private void AddPasswordBoxEventHandlers()
    {
        GetPasswordBoxControl!.LostFocus += OnPasswordBoxLostFocusEventHandler;
    }

    private void RemovePasswordBoxEventHandlers()
    {
        GetPasswordBoxControl!.LostFocus -= OnPasswordBoxLostFocusEventHandler;
    }

    private void FocusPasswordBox()
    {
        GetPasswordBoxControl!.Focus();
    }

    private void DisableFullScreenQuirk()
    {
        // On other systems the window state is left untouched.
        if (OperatingSystemHelper.OperatingSystem is not KnownOperatingSystem.Linux)
            return;

        var window = FindAppWindow();
        if (window is not null)
            window.WindowState = WindowState.Normal;
    }

    private void RestoreFullScreenQuirk()
    {
        if (OperatingSystemHelper.OperatingSystem is not KnownOperatingSystem.Linux)
            return;

        var window = FindAppWindow();
        if (window is null)
            return;

        window.WindowState = WindowState.FullScreen;
        window.CenterScreenOrOwner();
    }

    private Window? FindAppWindow()
    {
        // A missing Application.Current or a non-desktop lifetime throws, so on Linux both
        // full-screen methods fail there.
        if (global::Avalonia.Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
            throw new NotSupportedException("The current Avalonia application lifetime is not Classic Desktop!");

        // Takes the first window in the lifetime's list, falling back to MainWindow only when that
        // list is empty.
        return lifetime.Windows.FirstOrDefault() ?? lifetime.MainWindow;
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        var password = string.Empty;
        CloseDialog(password);
    }

    private void HandleConnect(object? sender, RoutedEventArgs e)
    {
        var viewModel = ViewModel;

        if (viewModel is null)
            return;

        var password = viewModel.Password;

        // Null, empty or whitespace-only input is ignored and the dialog stays open.
        if (string.IsNullOrWhiteSpace(password))
            return;

        CloseDialog(password);
    }

    private void ShowKeyboard()
    {
        var viewModel = ViewModel;
        
        if (viewModel is null)
            return;

        viewModel.ShowKeyboard(position, size);
    }

    private void HideKeyboard()
    {
        var viewModel = ViewModel;

        if (viewModel is null)
            return;

        viewModel.HideKeyboard();
    }

    private void CloseDialog(string password)
    {
        DialogResult = password;

        // Close is queued rather than called inline, so it runs after the current click handler
        // returns; DialogResult is already set before then.
        Dispatcher.UIThread.Post(() =>
        {
            Close(password);
        }, DispatcherPriority.Normal);
    }
}
