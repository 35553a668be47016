/*
 * Wraps a core DimensionalFactorValue record in a new DimensionalFactorDataContext through an
 * extension method.
 */
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.Extensions;
public static class DimensionalFactorDataContextExtensions
{
    public static DimensionalFactorDataContext ToDataContext(this DimensionalFactorValue source)
        => new(source);
}
