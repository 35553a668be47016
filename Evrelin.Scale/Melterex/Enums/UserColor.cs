// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The color that marks a user at the wall.
    /// </summary>
    public enum UserColor
    {
        Red,
        Green,
        Blue,
        Yellow
    }
}
