/*
 * Exposes a change-notifying INotActivatedView reference for binding and holds no other state.
 */
using ReactiveUI;
using Evrelin.Scale.Avalonia.Contracts;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class NotActivatedWindowViewModel : ViewModelBase
{
    private INotActivatedView? notActivatedView;

    public INotActivatedView? NotActivatedView
    {
        get => notActivatedView;
        set => this.RaiseAndSetIfChanged(ref notActivatedView, value);
    }
}
