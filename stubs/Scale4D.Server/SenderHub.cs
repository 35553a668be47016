// Stand-in for the maker's servers: the SignalR hub at /hubs/sender with every method SenderHubClient invokes.
using Evrelin.Scale.Api.Client.SignalR.Models;
using Evrelin.Scale.Api.Client.SignalR.Requests;
using Evrelin.Scale.Rest.ResponseModels;
using Microsoft.AspNetCore.SignalR;
using static Evrelin.Scale.Api.Client.SignalR.Concrete.SenderHubClient;

namespace Scale4D.Server;

/// <summary>
/// The device side of the hub. A device is known by its serial number (the client's MachineCrc) from RegisterDevice on;
/// any connection that names a known serial number is joined to it. Results travel as the product's RestResult records.
/// </summary>
public sealed class SenderHub(DeviceRegistry registry, ILogger<SenderHub> logger) : Hub
{
    public async Task<RestResult<Device>> RegisterDevice(DeviceMeta device)
    {
        if (string.IsNullOrWhiteSpace(device?.SerialNumber))
        {
            return new RestResult<Device>(false, null!, "The device meta has no serial number.");
        }

        var (record, apiKey) = registry.Register(device, Context.ConnectionId);

        await Groups.AddToGroupAsync(Context.ConnectionId, DeviceRegistry.GroupOf(record.SerialNumber));

        logger.LogInformation("Device {SerialNumber} ({ProductName} {ProductVersion}, machine {MachineId}) registered: not activated; api key {ApiKey} pushed",
            device.SerialNumber, device.ProductName, device.ProductVersion, device.MachineId, apiKey);

        await Clients.Caller.SendAsync(HubClientMethods.GotApiKey, apiKey);

        // Activation is a licence check: this stand-in has no way to activate a device.
        return new RestResult<Device>(true, new Device(device, IsActivated: false));
    }

    public RestResult<IEnumerable<ReceiverMeta>> ListSubscribedReceivers()
    {
        if (registry.FindByConnection(Context.ConnectionId) is not { } device)
        {
            return new RestResult<IEnumerable<ReceiverMeta>>(false, null!, "No device is registered on this connection.");
        }

        lock (device) return new RestResult<IEnumerable<ReceiverMeta>>(true, device.Receivers.ToList());
    }

    public async Task<RestResult<CensoredSimpleAccount>> GetAccountInfo(string serialNumber, string machineId)
    {
        var (device, error) = await ResolveDeviceAsync(serialNumber, machineId);

        if (device is null)
        {
            return new RestResult<CensoredSimpleAccount>(false, null!, error);
        }

        lock (device) return new RestResult<CensoredSimpleAccount>(true, device.Account!);
    }

    public async Task<RestResult> ChangeExposedOptionForDevice(string serialNumber, string machineId, bool exposed)
    {
        var (device, error) = await ResolveDeviceAsync(serialNumber, machineId);

        if (device is null)
        {
            return new RestResult(false, error);
        }

        lock (device) device.IsExposed = exposed;

        logger.LogInformation("Device {SerialNumber} is {Exposed}", serialNumber, exposed ? "exposed" : "not exposed");

        await Clients.OthersInGroup(DeviceRegistry.GroupOf(serialNumber)).SendAsync(HubClientMethods.ExposedOptionChanged, exposed);

        return new RestResult(true);
    }

    public async Task<RestResult<bool>> IsExposedOptionTurnedOnForDevice(string serialNumber)
    {
        var (device, error) = await ResolveDeviceAsync(serialNumber);

        if (device is null)
        {
            return new RestResult<bool>(false, false, error);
        }

        lock (device) return new RestResult<bool>(true, device.IsExposed);
    }

    public async Task<RestResult> RemoveDeviceFromAccount(string serialNumber, string machineId)
    {
        var (device, error) = await ResolveDeviceAsync(serialNumber, machineId);

        if (device is null)
        {
            return new RestResult(false, error);
        }

        lock (device)
        {
            if (device.Account is null)
            {
                return new RestResult(false, $"Device {serialNumber} is not associated with any account.");
            }

            device.Account = null;
        }

        logger.LogInformation("Device {SerialNumber} removed from its account", serialNumber);

        await Clients.Group(DeviceRegistry.GroupOf(serialNumber)).SendAsync(HubClientMethods.AccountChanged, null);

        return new RestResult(true);
    }

    public Task<RestResult> GotWeight(string serialNumber, WeightRequest reading) =>
        RecordAsync(serialNumber, reading, device => device.Weight = reading);

    public Task<RestResult> GotDimensions(string serialNumber, DimensionsRequest reading) =>
        RecordAsync(serialNumber, reading, device => device.Dimensions = reading);

    public Task<RestResult> GotDimensionalWeight(string serialNumber, DimensionalWeightRequest dimensionalWeight) =>
        RecordAsync(serialNumber, dimensionalWeight?.Weight, device => device.DimensionalWeight = dimensionalWeight);

    public Task<RestResult> TareCalculating(string serialNumber) =>
        RecordAsync(serialNumber, true, device => device.TareCalculating = true);

    public Task<RestResult> TareCalculated(string serialNumber, WeightRequest tare) =>
        RecordAsync(serialNumber, tare, device =>
        {
            device.Tare = tare;
            device.TareCalculating = false;
        });

    public Task<RestResult> DeviceCalibrating(string serialNumber) =>
        RecordAsync(serialNumber, true, device => device.Calibrating = true);

    public Task<RestResult> DeviceCalibrated(string serialNumber, bool? success, string error) =>
        RecordAsync(serialNumber, true, device =>
        {
            device.Calibrating = false;
            device.LastCalibration = new Calibration(success, error, DateTime.UtcNow);
        });

    public Task<RestResult> PackageDetection(string serialNumber, bool packageDetected) =>
        RecordAsync(serialNumber, true, device => device.PackageDetected = packageDetected);

    public Task<RestResult> PackageDetectorInterrupted(string serialNumber, UnhandledExceptionRequest? exception) =>
        RecordInterruptionAsync(serialNumber, "PackageDetector", exception);

    public Task<RestResult> ScaleInterrupted(string serialNumber, UnhandledExceptionRequest? exception) =>
        RecordInterruptionAsync(serialNumber, "Scale", exception);

    public Task<RestResult> DimensionerInterrupted(string serialNumber, UnhandledExceptionRequest? exception) =>
        RecordInterruptionAsync(serialNumber, "Dimensioner", exception);

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        var device = registry.FindByConnection(Context.ConnectionId);

        registry.Detach(Context.ConnectionId);

        if (device is not null)
        {
            logger.LogInformation("Device {SerialNumber} disconnected{Reason}", device.SerialNumber, exception is null ? "" : $": {exception.Message}");
        }

        return base.OnDisconnectedAsync(exception);
    }

    private Task<RestResult> RecordInterruptionAsync(string serialNumber, string component, UnhandledExceptionRequest? exception) =>
        RecordAsync(serialNumber, true, device =>
        {
            device.Interruptions[component] = new Interruption(exception, DateTime.UtcNow);
            logger.LogWarning("Device {SerialNumber}: {Component} interrupted: {Message}", serialNumber, component, exception?.Message ?? "(no exception)");
        });

    private async Task<RestResult> RecordAsync(string serialNumber, object? reading, Action<DeviceRecord> update)
    {
        var (device, error) = await ResolveDeviceAsync(serialNumber);

        if (device is null)
        {
            return new RestResult(false, error);
        }

        if (reading is null)
        {
            return new RestResult(false, "No reading was sent.");
        }

        lock (device)
        {
            update(device);
            device.LastReadingAt = DateTime.UtcNow;
        }

        return new RestResult(true);
    }

    /// <summary>
    /// Checks that the serial number (and machine id, when given) names a registered device and joins this connection to it.
    /// </summary>
    private async Task<(DeviceRecord? Device, string? Error)> ResolveDeviceAsync(string serialNumber, string? machineId = null)
    {
        if (!registry.TryFind(serialNumber, out var device))
        {
            return (null, $"Device {serialNumber} is not registered.");
        }

        lock (device)
        {
            if (machineId is not null && device.Meta.MachineId != machineId)
            {
                return (null, $"Machine {machineId} is not device {serialNumber}.");
            }
        }

        if (registry.Attach(device, Context.ConnectionId))
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, DeviceRegistry.GroupOf(serialNumber));
        }

        return (device, null);
    }
}
