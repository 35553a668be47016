/*
 * Holds the Wi-Fi network the user picks and, once one is selected, tries to connect to it on a
 * background task. Setting SelectedNetwork to a non-null value starts the connect flow. A secured
 * network first opens the password prompt dialog through ViewModelBase.ShowDialogAsync, which runs
 * on the UI thread. The network and password then go to the injected config service. The flow
 * stops early while NetworkView is null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Wifi.Common.Extensions;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class NetworkingWindowViewModel : ViewModelBase, IActivatableViewModel
{
    private readonly INetworkConfigService networkConfigService;
    private INetworkView? networkView;

    private WifiNetwork? selectedNetwork;

    public INetworkView? NetworkView
    {
        get => networkView;
        set => this.RaiseAndSetIfChanged(ref networkView, value);
    }

    public WifiNetwork? SelectedNetwork
    {
        get => selectedNetwork;
        set
        {
            this.RaiseAndSetIfChanged(ref selectedNetwork, value);
            // Clearing the selection still raises the change but starts no connection attempt.
            if (selectedNetwork == null)
            {
                return;
            }

            // Runs on the thread pool so the setter returns at once while the prompt and the
            // connection proceed.
            _ = Task.Run(() => HandleShowNetworkingPasswordPromptAsync(selectedNetwork));
        }
    }

    public ViewModelActivator Activator { get; }

    public NetworkingWindowViewModel(INetworkConfigService networkConfigService)
    {
        this.networkConfigService = networkConfigService;

        Activator = new ViewModelActivator();
        this.WhenActivated(
            disposables =>
            {
                Disposable.Create(
                        () =>
                        {
                        })
                    .DisposeWith(disposables);
                return;
            });
    }

    private async Task HandleShowNetworkingPasswordPromptAsync(WifiNetwork network)
    {
        var password = string.Empty;
        if (NetworkView == null)
        {
            return;
        }

        if (network.IsSecured())
        {
            password = await PerformNetworkingPasswordPromptCodeWorkflowAsync();
        }

        // A null or whitespace prompt result stops a secured connection, while open networks
        // continue with the empty password set above.
        if (network.IsSecured() && string.IsNullOrWhiteSpace(password))
        {
            return;
        }

        await networkConfigService.ConnectToWifiNetworkAsync(network, password);
    }

    private async Task<string?> PerformNetworkingPasswordPromptCodeWorkflowAsync()
    {
        return await ShowDialogAsync<NetworkingPasswordPromptWindowViewModel, string?>(
            ViewFactory.NetworkingPasswordPrompt,
            (_, viewModel) =>
            {
                // Runs before the dialog is shown, so the prompt's view model already knows the
                // current selection when it opens.
                viewModel.SelectedNetwork = SelectedNetwork;
            });
    }
}
