/*
 * Runs a device calibration dialog and reports its outcome as a nullable bool through
 * DialogResult. Calibration runs on a thread-pool task through the view model, and the dialog
 * closes with true only when the view model reports completion. The close and partial-calibration
 * buttons close it with false, and the external cancellation token closes it with null. Every
 * close path records the result first and then posts the actual Close to the UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.Views.TenInch;

public class CalibrateDevicesWindow
    : ReactiveWindow<CalibrateDevicesWindowViewModel>
    , ICalibrateDevicesView
    , IDialogResultProvider<bool?>
{
    public bool? DialogResult { get; private set; }
    
    public CalibrateDevicesWindow()
    {
        this.InitializeComponent();
    }
    
    public void WithCancellationToken(CancellationToken cancellationToken)
    {
        // The registration is not kept, so the callback stays attached for the token's lifetime; a
        // token that is already cancelled runs it at once.
        cancellationToken.Register(this.HandleCancelRequested);
    }
    
    public void PerformCalibration()
    {
        if (this.ViewModel is not CalibrateDevicesWindowViewModel viewModel)
        {
            return;
        }
        
        // When the result is false, the window stays open so the user can retry or pick another
        // button.
        Task.Run(async () => {
            var isComplete = await viewModel.TryPerformCalibrationAsync();
            if (isComplete)
            {
                this.CloseDialog(isComplete);
            }
        });
    }
    
    protected override void OnOpened(EventArgs e)
    {
        this.CenterScreenOrOwner();
        base.OnOpened(e);
    }
    
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private void HandleCalibrate(object? sender, RoutedEventArgs e)
    {
        this.PerformCalibration();
    }

    private void HandleClose(object? sender, RoutedEventArgs e)
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        // The cancellation notice is not awaited, so the window closes without waiting for it.
        Task.Run(viewModel.TryNotifyCalibrationCanceledAsync);
        this.CloseDialog(false);
    }

    private void HandleStop(object? sender, RoutedEventArgs e)
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        // Unlike HandleClose, this only notifies the view model and leaves the window open.
        Task.Run(viewModel.TryNotifyCalibrationCanceledAsync);
    }
    
    private void HandleUsePartialCalibration(object? sender, RoutedEventArgs e)
    {
        if (this.ViewModel is not { } viewModel)
        {
            return;
        }
        viewModel.ToggleUsePartialCalibration();
        this.CloseDialog(false);
    }

    private void HandleCancelRequested()
    {
        this.CloseDialog(null);   
    }
    
    private void CloseDialog(bool? result)
    {
        this.DialogResult = result;
        // Close has to run on the UI thread, and posting it lets the background calibration task
        // and the token callback close the window.
        Dispatcher.UIThread.Post(() => this.Close(result));
    }
}
