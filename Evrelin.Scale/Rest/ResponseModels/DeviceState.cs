namespace Evrelin.Scale.Rest.ResponseModels;

/// <summary>
/// The device state saved by the REST API; Id is null when nothing was saved.
/// </summary>
public sealed record DeviceState(string? Id);
