/*
 * Holds two bindable URL strings that both start empty. Nothing here derives one from the other,
 * so callers must set each one.
 */
using ReactiveUI;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class QrCodeWindowViewModel : ViewModelBase
{
    private string deviceWebUrl = string.Empty;
    private string deviceWebUrlWithoutScheme = string.Empty;

    public string DeviceWebUrl
    {
        get => deviceWebUrl;
        set => this.RaiseAndSetIfChanged(ref deviceWebUrl, value);
    }

    public string DeviceWebUrlWithoutScheme
    {
        get => deviceWebUrlWithoutScheme;
        set => this.RaiseAndSetIfChanged(ref deviceWebUrlWithoutScheme, value);
    }
}
