namespace Evrelin.Scale.Avalonia.Contracts;

public interface IAccountView
{
}
