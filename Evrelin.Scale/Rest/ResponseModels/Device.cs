using Evrelin.Scale.Api.Client.SignalR.Models;

namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// A device registered with the hub and whether it is activated.
/// </summary>
public sealed record Device(DeviceMeta Meta, bool IsActivated);
