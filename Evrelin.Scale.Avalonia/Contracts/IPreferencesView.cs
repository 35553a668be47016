namespace Evrelin.Scale.Avalonia.Contracts;

public interface IPreferencesView
{
    void SaveAppSettings();
}
