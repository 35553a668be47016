/*
 * Base class for view models, with helpers that open modal dialogs and move work onto or off the
 * Avalonia UI thread. Each dialog helper switches to the UI thread and takes the owner window from
 * the desktop lifetime. It then builds the dialog from the factory, resolves the dialog's view
 * model from Splat's locator and applies the owner's render transform. After running the optional
 * configure callback, it awaits the dialog's result. Dialogs therefore need a classic desktop
 * lifetime.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Extensions;
using Splat;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class ViewModelBase : ReactiveObject
{
    protected Task<TResult?> ShowDialogAsync<TViewModel, TResult>(
        Func<ReactiveWindow<TViewModel>> dialogFactory,
        Action<ReactiveWindow<TViewModel>, TViewModel>? configure = null)
        where TViewModel : class
    {
        return PerformOnMainThreadAsync(() =>
        {
            var window = FindOwnerWindow();
            var dialog = dialogFactory();
            // The view model comes from the locator, not from the factory, so configure callbacks
            // receive that resolved instance.
            Configure<ReactiveWindow<TViewModel>, TViewModel>(dialog, window, out var viewModel);

            // Runs after the view model is attached but before the dialog is shown, so callbacks
            // can seed state the dialog reads when it opens.
            configure?.Invoke(dialog, viewModel);

            // Completes with the value the dialog is closed with, or default if it closes without
            // a result.
            return dialog.ShowDialog<TResult?>(window);
        });
    }

    protected Task<TResult?> ShowDialogWithViewAsync<TView, TViewModel, TResult>(
        Func<(ReactiveWindow<TViewModel> Dialog, TView Content)> dialogFactory,
        Action<ReactiveWindow<TViewModel>, TView, TViewModel>? configure = null)
        where TView : IViewFor<TViewModel>
        where TViewModel : class
    {
        return PerformOnMainThreadAsync(() =>
        {
            var window = FindOwnerWindow();
            var (dialog, content) = dialogFactory();
            Configure<ReactiveWindow<TViewModel>, TViewModel>(dialog, window, out var viewModel);

            configure?.Invoke(dialog, content, viewModel);

            // Same steps as ShowDialogAsync, except the factory also returns the content view,
            // which is handed to the configure callback.
            return dialog.ShowDialog<TResult?>(window);
        });
    }

    private Window FindOwnerWindow()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop)
        {
            throw new NotSupportedException("The current Avalonia application lifetime is not Classic Desktop! (required for dialog windows)");
        }

        // Taking the last entry in Windows lets a dialog opened from another dialog be owned by
        // that dialog; MainWindow is only the fallback when the list is empty.
        return (desktop.Windows.LastOrDefault() ?? desktop.MainWindow)!;
    }

    private void Configure<TWindow, TViewModel>(TWindow dialog, Window owner, out TViewModel viewModel)
        where TWindow : ReactiveWindow<TViewModel> where TViewModel : class
    {
        viewModel = Locator.Current.GetRequiredService<TViewModel>();
        dialog.ViewModel = viewModel;
        // Setting both lets ReactiveUI bindings and plain Avalonia bindings see the same instance.
        dialog.DataContext = viewModel;

        ConfigureScaleTransform<TWindow, TViewModel>(dialog, owner);
    }

    private void ConfigureScaleTransform<TWindow, TViewModel>(TWindow dialog, Window owner) where TWindow : ReactiveWindow<TViewModel> where TViewModel : class
    {
        // Copying the owner's transform keeps the dialog at the same visual scale as the window it
        // opens over.
        dialog.RenderTransform = owner.RenderTransform;
        dialog.ConfigureSize(dialog.Width, dialog.Height);
    }

    protected void PerformAsync(Action action)
    {
        Task.Run(action);
    }

    protected void PerformAsync(Func<Task> action)
    {
        Task.Run(action);
    }

    protected void PerformOnMainThread(Action action)
    {
        // Post queues the action and returns immediately, unlike the InvokeAsync overloads below,
        // whose returned tasks complete only when the action's own task does.
        Dispatcher.UIThread.Post(action);
    }

    protected Task PerformOnMainThreadAsync(Func<Task> action)
    {
        return Dispatcher.UIThread.InvokeAsync(action);
    }

    protected Task<TResult> PerformOnMainThreadAsync<TResult>(Func<Task<TResult>> action)
    {
        return Dispatcher.UIThread.InvokeAsync(action);
    }
}
