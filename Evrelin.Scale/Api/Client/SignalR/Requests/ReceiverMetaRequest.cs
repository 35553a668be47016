using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Requests;

public sealed record ReceiverMetaRequest(string ProductName, string ProductVersion, string FingerprintId, string DisplayName, Platform Platform, string UserAgent, ReceiverVersion ReceiverVersion);
