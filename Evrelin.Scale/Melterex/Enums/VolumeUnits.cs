// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// A unit of volume.
    /// </summary>
    public enum VolumeUnits
    {
        CubicInches,
        CubicFeet,
        CubicCentimeters,
        CubicMeters
    }
}
