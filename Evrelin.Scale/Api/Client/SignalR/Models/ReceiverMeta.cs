using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Models;

public sealed record ReceiverMeta(string ProductName, string ProductVersion, string FingerprintId, string DisplayName, Platform Platform, string UserAgent, ReceiverVersion ReceiverVersion);
