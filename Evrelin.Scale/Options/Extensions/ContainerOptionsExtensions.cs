using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Options.Extensions;

public static class ContainerOptionsExtensions
{
    public static Dimensions? ToRecordOrDefault(this ContainerOptions options)
    {
        return options is null || options.Unit is null || options.IsAnySideNullOrZero()
            ? null
            : options.ToRecord()
            ;
    }

    public static Dimensions ToRecord(this ContainerOptions options)
    {
        if (options is null)
        {
            throw new ArgumentNullException(nameof(options));
        }
        else if (options.Unit == null)
        {
            throw new ArgumentException($"The {nameof(options.Unit)} property should not be null!");
        }
        else if (options.X is null || options.Y is null || options.Z is null)
        {
            throw new ArgumentException("Dimensions should not be null!");
        }

        return new Dimensions(
            options.Unit.Value,
            options.X.Value,
            options.Y.Value,
            options.Z.Value
        );
    }
    
    public static bool IsAnySideNullOrZero(this ContainerOptions source) =>
           source.X is null or 0d
        || source.Y is null or 0d
        || source.Z is null or 0d
        ;
}
