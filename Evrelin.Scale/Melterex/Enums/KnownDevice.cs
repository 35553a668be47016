// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// A kind of device a user works on.
    /// </summary>
    public enum KnownDevice
    {
        Unknown,
        Desktop,
        Mobile,
        Tablet
    }
}
