/*
 * Immutable record pairing a manufacturer string with a model string.
 */
namespace Evrelin.Scale.Core.Records;

public sealed record ComponentMeta(string Manufacturer, string Model);
