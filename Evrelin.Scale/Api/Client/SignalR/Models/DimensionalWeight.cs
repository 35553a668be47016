using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Models;

public sealed record DimensionalWeight(Weight Weight, DimensionalFactor Factor);
