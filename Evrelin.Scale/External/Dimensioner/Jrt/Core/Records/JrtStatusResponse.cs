/*
 * Wraps the status code reported by the module.
 */
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

public sealed record JrtStatusResponse(JrtStatusCode StatusCode);
