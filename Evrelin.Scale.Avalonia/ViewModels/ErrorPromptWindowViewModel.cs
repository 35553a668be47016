/*
 * Holds one bindable error message and raises a change notification whenever it is replaced.
 */
using ReactiveUI;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class ErrorPromptWindowViewModel : ViewModelBase
{
    private string? error;

    public string? Error
    {
        get => error;
        set => this.RaiseAndSetIfChanged(ref error, value);
    }
}
