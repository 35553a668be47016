namespace Evrelin.Scale.Avalonia.Contracts;

public interface IDialogResultProvider<out T>
{
    T? DialogResult { get; }
}
