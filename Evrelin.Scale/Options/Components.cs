using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Options
{
    public class UartScaleV2Options : CommonScaleOptions<Core.Models.Weight>
    {
        public static string SectionName = "UartScaleV2";

        public bool SupportsCalibration { get; set; }

        public override bool? IsCalibrated => !SupportsCalibration
            ? null
            : RawBaseWeight is not null
            ;

        public Core.Records.Weight? RawBaseWeightIfApplicable
        {
            get => !SupportsCalibration
                ? null
                : RawBaseWeight?.ToRecord()
                ;
        }
    }
}

namespace Evrelin.Scale.Options.Models
{
    public class JrtDimensionerV1Options
    {
        public static string SectionName = "JrtDimensionerV1";

        public ComponentMetaOptions? Meta { get; set; }
        public Dimensions? CalibrationOffset { get; set; }
    }

    public class DewaltDimensionerV1Options
    {
        public static string SectionName = "DewaltDimensionerV1";

        public ComponentMetaOptions? Meta { get; set; }
        public Distance? ReadingOffsetToSubtract { get; set; }
        public Dimensions? CalibrationOffset { get; set; }
    }
}
