/*
 * Uses the same three names as ProductMeasurementFilter but in a different order, so casting
 * between the two enums changes the meaning; for example, Case is 2 here and 0 there.
 */
namespace Evrelin.Scale.Enums
{
    public enum ProductWeightOrDimensionsType
    {
        Product,
        Shipping,
        Case
    }
}
