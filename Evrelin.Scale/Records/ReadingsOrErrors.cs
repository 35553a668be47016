/*
 * Positional record pairing readings with error text; record equality compares the sequence
 * references, not their contents.
 */
namespace Evrelin.Scale.Records;

public record ReadingsOrErrors<T>(IEnumerable<T> Readings, IEnumerable<string> Errors);
