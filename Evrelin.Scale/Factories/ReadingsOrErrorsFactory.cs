/*
 * Wraps readings and errors in a ReadingsOrErrors record, copying both sequences into lists so the
 * source queries are not enumerated again.
 */
using Evrelin.Scale.Records;

namespace Evrelin.Scale.Factories;

public static class ReadingsOrErrorsFactory
{
    public static ReadingsOrErrors<T> Create<T>(IEnumerable<T> readings, IEnumerable<string> errors)
    {
        return new(readings.ToList(), errors.ToList());
    }
}
