using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Requests;

public sealed record DimensionsRequest(DimensionUnits Unit, double X, double Y, double Z);
