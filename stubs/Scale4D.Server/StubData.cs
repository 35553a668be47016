// Stand-in for the maker's servers: the app integration's orders, products and team logins, read from data.json.
using System.Text.Json;
using Melterex.Enums;
using Melterex.Rest.ResponseModels;

namespace Scale4D.Server;

public sealed record TeamLogin(string Team, string Username, string Password);

public sealed record StubData(Dictionary<string, int[]> Orders, List<Product> Products, List<TeamLogin> Teams)
{
    public static StubData Load(string path)
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };

        using var stream = File.OpenRead(path);

        var data = JsonSerializer.Deserialize<StubData>(stream, options) ?? throw new InvalidDataException($"{path} is empty.");

        return data with { Orders = new Dictionary<string, int[]>(data.Orders, StringComparer.OrdinalIgnoreCase) };
    }

    /// <summary>
    /// Every product one of whose codes is the barcode, with the kind of code it matched and the units that code stands for.
    /// </summary>
    public List<ProductByBarcodeMatch> FindByBarcode(string barcode)
    {
        var matches = new List<ProductByBarcodeMatch>();

        foreach (var product in Products)
        {
            if (ResolveMatch(product, barcode) is { } match)
            {
                matches.Add(ToMatch(product, match.Kind, match.Units));
            }
        }

        return matches;
    }

    private static (BarcodeKind Kind, int Units)? ResolveMatch(Product product, string barcode)
    {
        bool Is(string? code) => !string.IsNullOrEmpty(code) && string.Equals(code, barcode, StringComparison.OrdinalIgnoreCase);

        if (Is(product.Sku)) return (BarcodeKind.Sku, 1);
        if (Is(product.Upc)) return (BarcodeKind.Upc, 1);
        if (Is(product.Ean)) return (BarcodeKind.Ean, 1);
        if (Is(product.Gtin)) return (BarcodeKind.Gtin, 1);
        if (Is(product.Asin)) return (BarcodeKind.Asin, 1);
        if (Is(product.FbaSku)) return (BarcodeKind.FbaSku, 1);
        if (Is(product.MasterSku)) return (BarcodeKind.MasterSku, 1);
        if (Is(product.ManufacturerSku)) return (BarcodeKind.ManufacturerSku, 1);
        if (product.Aliases.Any(Is)) return (BarcodeKind.Alias, 1);
        if (product.ITF14s.FirstOrDefault(itf14 => Is(itf14.Itf14)) is { } carton) return (BarcodeKind.Itf14, carton.Qty);

        return null;
    }

    private static ProductByBarcodeMatch ToMatch(Product product, BarcodeKind kind, int units) => new()
    {
        Sku = product.Sku,
        ProductName = product.ProductName,
        ParentSku = product.ParentSku,
        IsShadow = product.IsShadow,
        Upc = product.Upc,
        Ean = product.Ean,
        Gtin = product.Gtin,
        Asin = product.Asin,
        FbaSku = product.FbaSku,
        MasterSku = product.MasterSku,
        ManufacturerSku = product.ManufacturerSku,
        ITF14s = product.ITF14s,
        Aliases = product.Aliases,
        Shadows = product.Shadows,
        DefaultImageUrl = product.DefaultImageUrl,
        LocationNotes = product.LocationNotes,
        RequiresSerialNumber = product.RequiresSerialNumber,
        IsDigital = product.IsDigital,
        BarcodeKind = kind,
        ProductUnits = units
    };
}
