/*
 * Backs a settings window. It exposes lists of weight and dimension units, a list of dimensional
 * factors converted once at construction, and references to the preferences and account views.
 * Saving is delegated to the preferences view. Removing the device from its account goes through a
 * SignalR hub client that must first be supplied with UseSignalR, and until then removal does
 * nothing. The machine ID provider supplies the CRC and ID sent with that removal.
 */
using ReactiveUI;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Contracts;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class SettingsWindowViewModel : ReactiveObject
{
    private readonly IMachineIdProvider machineIdProvider;
    public Action? RestartDevices;

    private IPreferencesView? preferences;
    private IAccountView? accountView;
    private ISenderHubClient? senderHubClient;
    private bool hardwareKeyPennsylvaniaScale;

    public SettingsWindowViewModel(IMachineIdProvider machineIdProvider, IDimensionalFactorValueProvider dimensionalFactorValueProvider)
    {
        this.machineIdProvider = machineIdProvider;
        // ToList takes a snapshot here, so values the provider yields later are not shown.
        AvailableDimensionalFactors = dimensionalFactorValueProvider.All.Select(value => value.ToDataContext()).ToList();
    }

    public IPreferencesView? Preferences
    {
        get => preferences;
        set => this.RaiseAndSetIfChanged(ref preferences, value);
    }

    public IAccountView? AccountView
    {
        get => accountView;
        set => this.RaiseAndSetIfChanged(ref accountView, value);
    }

    /// <summary>
    /// Builds a new list on every get, holding every WeightUnits member in ascending order of its
    /// underlying value.
    /// </summary>
    public IEnumerable<WeightUnits> AvailableWeightUnits => Enum.GetValues(typeof(WeightUnits)).Cast<WeightUnits>().ToList();

    public IEnumerable<DimensionUnits> AvailableDimensionUnits => Enum.GetValues(typeof(DimensionUnits)).Cast<DimensionUnits>().ToList();

    public IEnumerable<DimensionalFactorDataContext> AvailableDimensionalFactors { get; }

    public bool HardwareKeyPennsylvaniaScale
    {
        get => hardwareKeyPennsylvaniaScale;
        set => this.RaiseAndSetIfChanged(ref hardwareKeyPennsylvaniaScale, value);
    }

    public void UseSignalR(ISenderHubClient senderHubClient)
    {
        this.senderHubClient = senderHubClient;
    }

    public async Task RemoveDeviceFromAccountAsync()
    {
        if (senderHubClient == null)
        {
            return;
        }

        // Sends both identifiers from the machine ID provider, read at call time.
        await senderHubClient.RemoveDeviceFromAccountAsync(machineIdProvider.MachineCrc, machineIdProvider.MachineId);
    }

    public void SaveAppSettings()
    {
        // Does nothing when no preferences view has been set.
        preferences?.SaveAppSettings();
    }
}
