namespace Evrelin.Scale.Api.Client.SignalR.Models;

public sealed record UnhandledException(string Message, string StackTrace);
