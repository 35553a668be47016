using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Records;

/// <summary>
/// A record representing metadata for a receiver.
/// </summary>
public sealed record ReceiverMeta(
    string ProductName,
    string ProductVersion,
    string FingerprintId,
    string DisplayName,
    Platform Platform,
    string UserAgent,
    ReceiverVersion ReceiverVersion
);
