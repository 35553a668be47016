/*
 * Choices of formula for the dimensional factor calculation; None is 0 and therefore the default.
 */
namespace Evrelin.Scale.Enums
{
    public enum DimensionalFactorFormula
    {
        None,
        RawProduct,
        NearestHalf,
        CeilingProduct
    }
}
