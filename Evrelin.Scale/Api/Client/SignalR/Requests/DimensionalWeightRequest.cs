using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Requests;

public sealed record DimensionalWeightRequest(WeightRequest Weight, DimensionalFactor Factor);
