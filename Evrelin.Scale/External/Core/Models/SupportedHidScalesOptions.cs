using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Core.Models;

public class SupportedHidScalesOptions
{
    public static string SectionName = "SupportedHidScales";

    public List<HidScaleOptions> Scales { get; set; } = [];

    public IEnumerable<SupportedHidScale> ExtractSupportedHidScales()
    {
        return Scales
            .Select(scale => new SupportedHidScale(scale.Name, new UsbId(scale.VendorId, scale.ProductId), scale.Reader))
            .ToList();
    }
}
