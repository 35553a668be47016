/*
 * Bundles the three callbacks a reader raises: a parsed distance for an axis, an exception
 * together with a cancellation token source, and the raw text of a malformed reading for an axis.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Factories;

public static class DimensionerReadingEventsFactory
{
    public static DimensionerReadingEvents Create(
        Action<DimensionerAxis?, Distance> readingReceived,
        Action<Exception, CancellationTokenSource> errorReceived,
        Action<DimensionerAxis?, string> malformedReadingReceived)
    {
        return new DimensionerReadingEvents(readingReceived, errorReceived, malformedReadingReceived);
    }
}
