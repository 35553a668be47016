using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Models;

public sealed record Weight(WeightUnits Unit, double Value);
