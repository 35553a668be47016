// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The type of barcode matched: one of a product's codes.
    /// </summary>
    public enum BarcodeKind
    {
        Sku,
        Upc,
        Ean,
        Gtin,
        Asin,
        FbaSku,
        MasterSku,
        ManufacturerSku,
        Alias,
        Itf14
    }
}
