using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Requests;

public sealed record WeightRequest(WeightUnits Unit, double Value);
