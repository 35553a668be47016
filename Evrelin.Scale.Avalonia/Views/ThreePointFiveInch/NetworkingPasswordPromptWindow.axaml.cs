/*
 * Prompts for a network password on the small display and returns it as a string DialogResult: the
 * entered password on connect, or an empty string on cancel. While the window is active, it
 * refocuses the password box each time that box loses focus. It also shows the on-screen keyboard
 * at a fixed position and size, and takes the app's first window out of full screen. Each of these
 * steps is paired with a disposable registered on activation, so deactivation restores full
 * screen, hides the keyboard and detaches the focus handler.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.ViewModels;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class NetworkingPasswordPromptWindow
    : ReactiveWindow<NetworkingPasswordPromptWindowViewModel>
    , IDialogResultProvider<string>
{
    public string? DialogResult { get; private set; }
    
    /// <summary>
    /// This position and the size below are passed to the view model each time the keyboard is
    /// shown.
    /// </summary>
    private readonly Point position = new(50, 60);
    private readonly Size size = new(375, 120);
    
    public NetworkingPasswordPromptWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
            this.AddPasswordBoxEventHandlers();
            this.FocusPasswordBox();
            this.DisableFullScreenQuirk();
            this.ShowKeyboard();
            Disposable
                .Create(this.RestoreFullScreenQuirk)
                .DisposeWith(disposables);
            Disposable
                .Create(this.HideKeyboard)
                .DisposeWith(disposables);
            Disposable
                .Create(this.RemovePasswordBoxEventHandlers)
                .DisposeWith(disposables);
        });
        AvaloniaXamlLoader.Load(this);
    }
    
    private TextBox GetPasswordBoxControl
        => this.FindControl<TextBox>("PasswordBox")!;
    
    /// <summary>
    /// Refocusing on every lost-focus event keeps input pinned to the password box while the
    /// handler is attached.
    /// </summary>
    private void OnPasswordBoxLostFocusEventHandler(object? sender, RoutedEventArgs args)
    {
        this.FocusPasswordBox();
    }
    
    private void AddPasswordBoxEventHandlers()
    {
        this.GetPasswordBoxControl.LostFocus += this.OnPasswordBoxLostFocusEventHandler;
    }
    
    private void RemovePasswordBoxEventHandlers()
    {
        this.GetPasswordBoxControl.LostFocus -= this.OnPasswordBoxLostFocusEventHandler;
    }
    
    private void FocusPasswordBox()
    {
        this.GetPasswordBoxControl.Focus();
    }
    
    private void DisableFullScreenQuirk()
    {
        var window = FindAppWindow();
        if (window is not null)
        {
            window.WindowState = WindowState.Normal;
        }
    }
    
    private void RestoreFullScreenQuirk()
    {
        var window = this.FindAppWindow();
        if (window is not null)
        {
            window.WindowState = WindowState.FullScreen;
        }
    }
    
    /// <summary>
    /// Throws unless the app uses the classic desktop lifetime. Otherwise it prefers the first open
    /// window and falls back to MainWindow, and it can still return null when neither exists, which
    /// both callers skip.
    /// </summary>
    private Window? FindAppWindow()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
        {
            throw new NotSupportedException(
                $"The current Avalonia application lifetime is not Classic Desktop!");
        }

        return lifetime.Windows.FirstOrDefault() ?? lifetime.MainWindow;
    }

    /// <summary>
    /// Cancel login and leave device not connected to network.
    /// </summary>
    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        // An empty string marks a cancel, and it can't be confused with a password because connect
        // rejects blank input.
        var cancelledResult = string.Empty;
        this.HideKeyboard();
        this.CloseDialog(cancelledResult);
    }

    /// <summary>
    /// Attempt to connect to network.
    /// </summary>
    private void HandleConnect(object? sender, RoutedEventArgs e)
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }

        // An empty or whitespace password leaves the dialog open with the keyboard still shown.
        if (string.IsNullOrWhiteSpace(viewModel.Password))
        {
            return;
        }
        
        this.HideKeyboard();
        this.CloseDialog(viewModel.Password);
    }

    private void ShowKeyboard()
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        viewModel.ShowKeyboard(this.position, this.size);
    }
    
    private void HideKeyboard()
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        viewModel.HideKeyboard();
    }
    
    private void CloseDialog(string password)
    {
        this.DialogResult = password;
        Dispatcher.UIThread.Post(() => this.Close(password));
    }
}
