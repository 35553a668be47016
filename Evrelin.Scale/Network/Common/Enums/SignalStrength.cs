namespace Evrelin.Scale.Network.Common.Enums;

/// <summary>
/// Describes the signal strength level
/// </summary>
public enum SignalStrength : byte
{
#pragma warning disable CS1591
    /// <summary>
    /// Unknown is zero, so it is the default for an unset value.
    /// </summary>
    Unknown,
    Weak,
    Good,
    Strong
#pragma warning restore CS1591
}
