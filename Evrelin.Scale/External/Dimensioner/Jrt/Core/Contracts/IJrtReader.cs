/*
 * Contract for reading a response stream frame by frame against one request, reporting each result
 * through the supplied register events.
 */
using System.IO;
using System.Threading;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Contracts;

public interface IJrtReader
{
    void ReadToEnd(byte[] request, Stream response, JrtRegisterEvents events,
        CancellationToken cancellationToken = default);
}
