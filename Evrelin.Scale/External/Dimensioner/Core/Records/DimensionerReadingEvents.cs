/*
 * Callbacks a reading loop invokes for parsed distances, errors, and readings it could not parse.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;


namespace Evrelin.Scale.External.Dimensioner.Core.Records;

public record DimensionerReadingEvents(
    Action<DimensionerAxis?, Distance> ReadingReceived,
    Action<Exception, CancellationTokenSource> ErrorReceived,
    Action<DimensionerAxis?, string> MalformedReadingReceived
    );
