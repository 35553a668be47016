// Stand-in for the maker's servers: the devices the hub knows (by serial number), their api keys, receivers, readings and saved states, in memory.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using Evrelin.Scale.Api.Client.SignalR.Models;
using Evrelin.Scale.Api.Client.SignalR.Requests;
using Evrelin.Scale.Rest.ResponseModels;

namespace Scale4D.Server;

public sealed class DeviceRegistry
{
    private readonly ConcurrentDictionary<string, DeviceRecord> devices = new(StringComparer.Ordinal);
    private readonly ConcurrentDictionary<string, DeviceRecord> deviceByConnection = new(StringComparer.Ordinal);

    public IReadOnlyList<DeviceRecord> All => devices.Values.OrderBy(device => device.SerialNumber, StringComparer.Ordinal).ToList();

    public static string GroupOf(string serialNumber) => $"device:{serialNumber}";

    /// <summary>
    /// Records the device's meta and joins the connection to it; the device keeps its api key, or gets a fresh one when it has none.
    /// </summary>
    public (DeviceRecord Device, string ApiKey) Register(DeviceMeta meta, string connectionId)
    {
        var device = devices.GetOrAdd(meta.SerialNumber, serialNumber => new DeviceRecord(serialNumber));
        string apiKey;

        lock (device)
        {
            device.Meta = meta;
            device.RegisteredAt = DateTime.UtcNow;
            apiKey = device.ApiKey ??= Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(24));
        }

        Attach(device, connectionId);

        return (device, apiKey);
    }

    public bool TryFind(string? serialNumber, out DeviceRecord device)
    {
        device = null!;

        return serialNumber is not null && devices.TryGetValue(serialNumber, out device!);
    }

    public DeviceRecord? FindByConnection(string connectionId) => deviceByConnection.GetValueOrDefault(connectionId);

    /// <summary>
    /// The device whose api key this is, or null.
    /// </summary>
    public DeviceRecord? FindByApiKey(string? apiKey)
    {
        if (string.IsNullOrEmpty(apiKey))
        {
            return null;
        }

        var given = Encoding.UTF8.GetBytes(apiKey);

        return devices.Values.FirstOrDefault(device =>
            device.ApiKey is { } key && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(key), given));
    }

    /// <summary>
    /// Joins the connection to the device; true when it was not joined yet.
    /// </summary>
    public bool Attach(DeviceRecord device, string connectionId)
    {
        if (deviceByConnection.TryGetValue(connectionId, out var previous) && previous != device)
        {
            lock (previous) previous.Connections.Remove(connectionId);
        }

        deviceByConnection[connectionId] = device;

        lock (device) return device.Connections.Add(connectionId);
    }

    public void Detach(string connectionId)
    {
        if (deviceByConnection.TryRemove(connectionId, out var device))
        {
            lock (device) device.Connections.Remove(connectionId);
        }
    }
}

/// <summary>
/// One device as the hub knows it. Lock the record while reading or changing it.
/// </summary>
public sealed class DeviceRecord(string serialNumber)
{
    public string SerialNumber { get; } = serialNumber;

    public DeviceMeta Meta { get; set; } = null!;

    public DateTime RegisteredAt { get; set; }

    public string? ApiKey { get; set; }

    public HashSet<string> Connections { get; } = new(StringComparer.Ordinal);

    public bool IsExposed { get; set; }

    public CensoredSimpleAccount? Account { get; set; }

    public List<ReceiverMeta> Receivers { get; } = new();

    public WeightRequest? Weight { get; set; }

    public DimensionsRequest? Dimensions { get; set; }

    public DimensionalWeightRequest? DimensionalWeight { get; set; }

    public WeightRequest? Tare { get; set; }

    public bool TareCalculating { get; set; }

    public bool? PackageDetected { get; set; }

    public bool Calibrating { get; set; }

    public Calibration? LastCalibration { get; set; }

    public Dictionary<string, Interruption> Interruptions { get; } = new(StringComparer.Ordinal);

    public List<SavedState> States { get; } = new();

    public DateTime? LastReadingAt { get; set; }

    public bool IsConnected
    {
        get { lock (this) return Connections.Count > 0; }
    }

    /// <summary>
    /// What the stub holds for the device, for the console and GET /commands.
    /// </summary>
    public object Snapshot()
    {
        lock (this)
        {
            return new
            {
                SerialNumber,
                Meta?.MachineId,
                Meta?.ProductName,
                Meta?.ProductVersion,
                Meta?.Model,
                Meta?.DeviceVersion,
                IsActivated = false,
                RegisteredAt,
                Connections = Connections.Count,
                ApiKey,
                IsExposed,
                Account,
                Receivers = Receivers.ToList(),
                Weight,
                Dimensions,
                DimensionalWeight,
                Tare,
                TareCalculating,
                PackageDetected,
                Calibrating,
                LastCalibration,
                Interruptions = new Dictionary<string, Interruption>(Interruptions),
                LastReadingAt,
                States = States.Select(state => new
                {
                    state.Id,
                    state.SavedAt,
                    state.Parameters,
                    state.Weight,
                    state.Dimensions,
                    state.DimensionalWeight,
                    state.Tare,
                    state.PackageDetected,
                    Images = state.Images.Select(image => new { image.FileName, image.ContentType, Length = image.Content.Length, image.UploadedAt }).ToList()
                }).ToList()
            };
        }
    }
}

public sealed record Calibration(bool? Success, string? Error, DateTime At);

public sealed record Interruption(UnhandledExceptionRequest? Exception, DateTime At);

/// <summary>
/// A state saved by GET devices/{sn}/last-state: the parameters the device sent and the last readings the hub held then.
/// </summary>
public sealed record SavedState(
    string Id,
    DateTime SavedAt,
    IReadOnlyDictionary<string, string> Parameters,
    WeightRequest? Weight,
    DimensionsRequest? Dimensions,
    DimensionalWeightRequest? DimensionalWeight,
    WeightRequest? Tare,
    bool? PackageDetected)
{
    public List<SavedImage> Images { get; } = new();
}

public sealed record SavedImage(string FileName, string? ContentType, byte[] Content, DateTime UploadedAt);
