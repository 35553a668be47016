using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Options.Models;

public class ComponentMetaOptions
{
    public string? Manufacturer { get; set; }
    public string? Model { get; set; }
}
