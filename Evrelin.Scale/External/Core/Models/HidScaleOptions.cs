using Evrelin.Scale.External.Core.Enums;

namespace Evrelin.Scale.External.Core.Models;

public class HidScaleOptions
{
    public string Name { get; set; } = string.Empty;
    public int VendorId { get; set; }
    public int ProductId { get; set; }
    public SupportedScaleReader Reader { get; set; }
}
