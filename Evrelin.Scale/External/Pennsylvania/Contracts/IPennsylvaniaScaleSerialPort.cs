/*
 * A serial link to a scale that repeatedly sends one command and reports each reply through
 * callbacks.
 */
using Evrelin.Scale.External.Pennsylvania.Records;

namespace Evrelin.Scale.External.Pennsylvania.Contracts;

public interface IPennsylvaniaScaleSerialPort : IDisposable
{
    Task ReadAsync(string command, PennsylvaniaScaleReadingEvents events, CancellationToken cancellationToken);
}
