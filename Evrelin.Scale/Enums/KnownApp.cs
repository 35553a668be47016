/*
 * Applications the code recognizes; Embedded4DScale is 0 and therefore the default.
 */
namespace Evrelin.Scale.Enums
{
    public enum KnownApp
    {
        Embedded4DScale,
        WeightAndCubingApp,
        ScaleApp
    }
}
