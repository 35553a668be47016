/*
 * Routes each formatted log message to a caller-supplied string action, treating every level as
 * enabled and ignoring scopes.
 */
using Microsoft.Extensions.Logging;

namespace Evrelin.Scale.External.Dimensioner.Core.Logging;

public class GenericLogger : ILogger
{
    #region Constructors

    /// <summary>
    /// The action is stored as given and invoked once per Log call.
    /// </summary>
    public GenericLogger(Action<string> loggerAction) => this.loggerAction = loggerAction;

    #endregion Constructors

    #region Fields

    readonly Action<string> loggerAction;

    #endregion Fields

    #region Methods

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

        // A null formatter result is passed on as an empty string, so the action never receives
        // null.
        loggerAction(formatter(state, exception) ?? "");
    }

    #endregion Methods
}
