using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using CoreWeight = Evrelin.Scale.Core.Models.Weight;

namespace Evrelin.Scale.Options.Models;

public abstract class CommonScaleOptionsBase
{
    public abstract bool? IsCalibrated { get; }

    public ComponentMetaOptions? Meta { get; set; }
    public int? RawBaseWeight { get; set; }
}

public abstract class CommonScaleOptions<T> : CommonScaleOptionsBase
{
    public new T? RawBaseWeight { get; set; }
}
