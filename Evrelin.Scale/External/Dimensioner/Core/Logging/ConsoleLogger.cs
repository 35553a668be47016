/*
 * Writes every log message to the console, ignoring level, event id and scopes.
 */
using Microsoft.Extensions.Logging;

namespace Evrelin.Scale.External.Dimensioner.Core.Logging;

public class ConsoleLogger : ILogger
{
    public IDisposable BeginScope<TState>(TState state) => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(
        LogLevel logLevel,
        EventId eventId,
        TState state,
        Exception exception,
        Func<TState, Exception, string> formatter
        )
    {
        if (!IsEnabled(logLevel))
            return;

        // A null formatter result prints an empty line instead of failing.
        Console.WriteLine(formatter(state, exception) ?? "");
    }
}
