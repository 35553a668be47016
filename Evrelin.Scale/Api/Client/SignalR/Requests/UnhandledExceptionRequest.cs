namespace Evrelin.Scale.Api.Client.SignalR.Requests;

public sealed record UnhandledExceptionRequest(string Message, string StackTrace);
