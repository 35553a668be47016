/*
 * Asks the user whether to continue after inactivity and reports the answer as a nullable bool.
 * Yes gives true and No gives false. The view model's timeout timer starts when the window opens,
 * and when it finishes it closes the window with null. Each path goes through CloseDialog, which
 * records DialogResult before posting Close to the UI thread.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class InactivityPromptWindow
    : ReactiveWindow<InactivityPromptWindowViewModel>
    , IDialogResultProvider<bool?>
{
    public bool? DialogResult { get; private set; }
    
    public InactivityPromptWindow()
    {
        this.InitializeComponent();
    }
    
    public void PerformPromptTimer()
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        
        Task.Run(async () => {
            await viewModel.PerformPromptTimeoutTimerAsync();
            this.CloseDialog();
        });
    }
    
    protected override void OnOpened(EventArgs e)
    {
        this.CenterScreenOrOwner();
        base.OnOpened(e);
        // The timer starts after base.OnOpened, so the countdown begins only once the window is
        // shown.
        this.PerformPromptTimer();
    }
    
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleYes(object? sender, RoutedEventArgs e)
    {
        this.CloseDialog(true);
    }

    private void HandleNo(object? sender, RoutedEventArgs e)
    {
        this.CloseDialog(false);
    }
    
    private void CloseDialog(bool? result = null)
    {
        this.DialogResult = result;
        Dispatcher.UIThread.Post(() => this.Close(result));
    }
}
