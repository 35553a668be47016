// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// How a barcode was input.
    /// </summary>
    public enum BarcodeInputMethod
    {
        Scanned,
        Typed
    }
}
