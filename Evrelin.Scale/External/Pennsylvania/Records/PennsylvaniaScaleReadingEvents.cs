/*
 * Bundles the three callbacks ReadAsync invokes: weights, errors and unparsed replies.
 */
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.External.Pennsylvania.Records;

public record PennsylvaniaScaleReadingEvents(
    Action<Weight> ReadingReceived,
    Action<Exception> ErrorReceived,
    Action<string> MalformedReadingReceived);
