namespace Evrelin.Scale.Avalonia.Contracts;

public interface INotActivatedView
{
}
