using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using System;
using System.Net;

namespace Evrelin.Scale.Core.Factories;

/// <summary>
/// Provides a factory method for creating instances of <see cref="SaveMeasurementsResult"/>.
/// </summary>
public static class SaveMeasurementsResultFactory
{
	/// <summary>
	/// Creates a new <see cref="SaveMeasurementsResult"/> instance with the specified parameters.
	/// </summary>
	/// <param name="message">A descriptive message about the operation result.</param>
	/// <param name="requestUri">The URI of the request that was made.</param>
	/// <param name="responseStatusCode">The HTTP status code of the response, or <c>null</c> if unavailable.</param>
	/// <param name="rawResponse">The raw response content from the server.</param>
	/// <returns>A <see cref="SaveMeasurementsResult"/> containing the provided parameters and the current UTC timestamp.</returns>
	public static SaveMeasurementsResult Create(
		string message,
		string requestUri,
		HttpStatusCode? responseStatusCode,
		string rawResponse
	)
	{
		// Null means no response code at all, not a failure. Any code below 400 counts as success,
		// so 302 gives true and 404 gives false.
		bool? success = responseStatusCode is { } statusCode ? statusCode < HttpStatusCode.BadRequest : null;

		// The timestamp is when this result is built. A DateTime from UtcNow converts to a
		// DateTimeOffset with zero offset.
		return new SaveMeasurementsResult(
			Message: message,
			Url: requestUri,
			StatusCode: responseStatusCode,
			TimestampUtc: DateTime.UtcNow,
			RawResponse: rawResponse,
			IsSuccessfulStatusCode: success
		);
	}
}
