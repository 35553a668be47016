using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Options.Extensions;

public static class ComponentMetaOptionsExtensions
{
    public static ComponentMeta? ToComponentMeta(this ComponentMetaOptions options)
    {
        if (options == null)
        {
            return null;
        }

        var manufacturer = options.Manufacturer;
        var model = options.Model;

        if (manufacturer == null || model == null)
        {
            return null;
        }

        return new ComponentMeta(manufacturer, model);
    }
}
