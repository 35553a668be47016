namespace Evrelin.Scale.Core.Records;

/// <summary>
/// Represents an unhandled exception with its message and stack trace.
/// </summary>
public sealed record UnhandledException(
    string Message,
    string StackTrace
);
