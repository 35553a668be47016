using System;
using System.Net;

namespace Evrelin.Scale.Core.Records;

/// <summary>
/// Represents the result of a save measurements operation.
/// </summary>
public sealed record SaveMeasurementsResult(
    string Message,
    string Url,
    HttpStatusCode? StatusCode,
    DateTimeOffset TimestampUtc,
    string RawResponse,
    bool? IsSuccessfulStatusCode
);
