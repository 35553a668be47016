using OneOf;
using Evrelin.Scale.Network.Common.Records;

namespace Evrelin.Scale.Network.Common.Models;

/// <summary>
/// Model that stands for the device's currently connected network
/// </summary>
[GenerateOneOf]
public sealed class WiredOrWirelessNetwork : OneOfBase<WifiNetwork, WiredNetwork>, IEquatable<WiredOrWirelessNetwork>
{
    /// <summary>
    /// Creates the model from either a wireless or a wired network
    /// </summary>
    /// <param name="input">The network</param>
    public WiredOrWirelessNetwork(OneOf<WifiNetwork, WiredNetwork> input) : base(input)
    {
    }

    /// <summary>
    /// Gets a value denoting whether this network is of wireless type
    /// </summary>
    public bool IsWireless => IsT0;

    /// <summary>
    /// Gets a value denoting whether this network is of wired type
    /// </summary>
    public bool IsWired => IsT1;

    /// <summary>
    /// Checks if this instance equates with the other instance
    /// </summary>
    /// <param name="other">The other instance</param>
    /// <returns>True, if both instances are equal. False otherwise</returns>
    public bool Equals(WiredOrWirelessNetwork? other) => base.Equals((object?)other);

    /// <summary>
    /// Operator ==
    /// </summary>
    public static bool operator ==(WiredOrWirelessNetwork? a, WiredOrWirelessNetwork? b) =>
        Equals(a, b);

    /// <summary>
    /// Operator !=
    /// </summary>
    public static bool operator !=(WiredOrWirelessNetwork? a, WiredOrWirelessNetwork? b) =>
        !(a == b);

    /// <summary>
    /// Converts a wireless network into the model
    /// </summary>
    public static implicit operator WiredOrWirelessNetwork(WifiNetwork value) =>
        new WiredOrWirelessNetwork(value);

    /// <summary>
    /// Converts the model into a wireless network
    /// </summary>
    public static explicit operator WifiNetwork(WiredOrWirelessNetwork value) =>
        value.AsT0;

    /// <summary>
    /// Converts a wired network into the model
    /// </summary>
    public static implicit operator WiredOrWirelessNetwork(WiredNetwork value) =>
        new WiredOrWirelessNetwork(value);

    /// <summary>
    /// Converts the model into a wired network
    /// </summary>
    public static explicit operator WiredNetwork(WiredOrWirelessNetwork value) =>
        value.AsT1;
}
