namespace Evrelin.Scale.Network.Common.Records;

/// <summary>
/// Record for a wired network
/// </summary>
/// <param name="ViewName">View name. Optional</param>
public sealed record WiredNetwork(
    string ViewName = "Wired"
);
