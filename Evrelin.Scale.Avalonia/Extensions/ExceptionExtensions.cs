/*
 * Copies an exception's message and stack trace into a core UnhandledException record.
 */
using Evrelin.Scale.Core.Records;
namespace Evrelin.Scale.Avalonia.Extensions;
public static class ExceptionExtensions
{
    public static UnhandledException ToUnhandledException(this Exception source)
        => new(source.Message, source.StackTrace);
}
