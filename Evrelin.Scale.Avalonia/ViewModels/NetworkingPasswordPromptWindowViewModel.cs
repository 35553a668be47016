/*
 * View model for a Wi-Fi password prompt. It holds the chosen network and the typed password, and
 * it raises change notifications when either one changes. It also passes requests to show or hide
 * the on-screen keyboard to a keyboard service.
 */
using ReactiveUI;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.Network.Common.Records;
using System.Drawing;
using System.Threading.Tasks;


namespace Evrelin.Scale.Avalonia.ViewModels;

public class NetworkingPasswordPromptWindowViewModel : ViewModelBase
{
	WifiNetwork selectedNetwork;
	public WifiNetwork SelectedNetwork 
	{ 
		get => selectedNetwork;
		set => this.RaiseAndSetIfChanged(ref selectedNetwork, value);
	}

	public string Password
	{
		get => password;
		set => this.RaiseAndSetIfChanged(ref password, value);
	}


	private readonly IKeyboardInterfaceService keyboardInterfaceService;
	private string password = string.Empty;

	public NetworkingPasswordPromptWindowViewModel(IKeyboardInterfaceService keyboardInterfaceService)
	{
		this.keyboardInterfaceService = keyboardInterfaceService;
	}

	/// <summary>
	/// Both calls start the service on the thread pool and return at once, so callers never see the
	/// service's result or exceptions.
	/// </summary>
	public void ShowKeyboard(Point? position = null, Size? size = null) => _ = Task.Run(() => keyboardInterfaceService.ShowAsync(position, size));
	public void HideKeyboard() => _ = Task.Run(() => keyboardInterfaceService.HideAsync());
}
