/*
 * Measurement axes X, Y and Z, with Unknown as the default 0.
 */
namespace Evrelin.Scale.Enums
{
    public enum DimensionerAxis
    {
        Unknown,
        X,
        Y,
        Z
    }
}
