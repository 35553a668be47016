using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Models;

public sealed record Dimensions(DimensionUnits Unit, double X, double Y, double Z);
