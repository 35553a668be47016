/*
 * Base window for the main window's reading inputs. InitialiseLogReadingInputsView must run first,
 * because it loads throttling options from the Splat locator and creates the debouncer; without
 * them, setting changes never save. On activation, HandleInputBoxEventHandlers attaches a
 * LostFocus handler to the InputBox and focuses it. It also registers the handler's removal with
 * the activation disposables. This keeps focus returning to the input box. The two filter
 * dropdowns are toggled so that opening one always closes the other.
 */
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Helpers;
using Evrelin.Scale.Avalonia.ViewModels;
using Microsoft.Extensions.Options;
using Evrelin.Scale.Options.Models;
using Splat;

namespace Evrelin.Scale.Avalonia.Views;

public abstract class MainWindowLogReadingInputs : ReactiveWindow<MainWindowViewModel>
{
    private ThrottlingOptions? throttlingOptions;
    private DebounceDispatcher? appSettingsThrottler;

    protected void InitialiseLogReadingInputsView()
    {
        throttlingOptions = Locator.Current.GetRequiredService<IOptions<ThrottlingOptions>>().Value;
        appSettingsThrottler = new DebounceDispatcher();
    }

    protected void HandleInputBoxEventHandlers(CompositeDisposable disposables)
    {
        AddInputBoxEventHandlers();
        
        FocusInputBox();

        Disposable
            .Create(RemoveInputBoxEventHandlers)
            .DisposeWith(disposables);
    }

    protected void HandleToggleFiltersDropdown(object? sender, RoutedEventArgs e)
    {
        var viewModel = ViewModel;

        if (viewModel is null)
            return;
        
        viewModel.FiltersDropdownVisibility = !viewModel.FiltersDropdownVisibility;
            
        // Closing the other dropdown keeps at most one open.
        viewModel.MeasurementFiltersDropdownVisibility = false;
    }
        
    protected void HandleToggleMeasurementFiltersDropdown(object? sender, RoutedEventArgs e)
    {
        var viewModel = ViewModel;

        if (viewModel is null)
            return;
        
        viewModel.MeasurementFiltersDropdownVisibility = !viewModel.MeasurementFiltersDropdownVisibility;
            
        viewModel.FiltersDropdownVisibility = false;
    }
        
    protected void HandleLogReading(object? sender, RoutedEventArgs e)
    {
        var viewModel = ViewModel;

        if (viewModel is null)
            return;
        
        viewModel.PerformSaveReading();
    }
        
    protected void HandleAppSettingChanged(object? sender, RoutedEventArgs args)
    {
        // The delay comes from the SaveAppSettings option, falling back to 0 when the options were
        // never loaded; the save runs at application-idle priority.
        appSettingsThrottler?.Throttle(throttlingOptions?.SaveAppSettings ?? 0, _ =>
        {
            ViewModel?.SaveAppSettings();
        }, DispatcherPriority.ApplicationIdle);
    }
        
    /// <summary>
    /// This overload is the same as the routed-event one, so selection controls can share it.
    /// </summary>
    protected void HandleAppSettingChanged(object? sender, SelectionChangedEventArgs args)
    {
        appSettingsThrottler?.Throttle(throttlingOptions?.SaveAppSettings ?? 0, _ =>
        {
            ViewModel?.SaveAppSettings();
        }, DispatcherPriority.ApplicationIdle);
    }
        
    private TextBox? GetInputBoxControl => this.FindControl<TextBox>("InputBox");
        
    private void OnInputBoxLostFocusEventHandler(object? sender, RoutedEventArgs args)
    {
        var viewModel = ViewModel;

        // While a top-level operation runs, a pool thread spins until the flag clears. It then
        // posts the focus call back to the UI thread, since controls must be touched there.
        if (viewModel?.IsTopLevelOperationExecuting == true)
        {
            Task.Run(() =>
            {
                while (viewModel.IsTopLevelOperationExecuting == true) { }

                Dispatcher.UIThread.Post(FocusInputBox, DispatcherPriority.Normal);
            });
            return;
        }
            
        FocusInputBox();
    }
        
    private void AddInputBoxEventHandlers()
    {
        var control = GetInputBoxControl;

        // The null-forgiving access throws if the XAML has no control named InputBox.
        control!.LostFocus += OnInputBoxLostFocusEventHandler;
    }

    private void RemoveInputBoxEventHandlers()
    {
        var control = GetInputBoxControl;
            
        control!.LostFocus -= OnInputBoxLostFocusEventHandler;
    }
        
    private void FocusInputBox()
    {
        var control = GetInputBoxControl;
            
        control!.Focus();
    }
}
