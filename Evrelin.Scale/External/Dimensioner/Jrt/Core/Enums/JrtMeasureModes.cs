/*
 * Measurement mode words. Single-shot modes take values 0 to 2 and continuous modes 4 to 6, each
 * with auto, slow and fast variants.
 */
using System.ComponentModel;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

public enum JrtMeasureModes : ushort
{
    [Description("Single shot, auto mode")]
    MeasureSingleAuto = 0x0000,

    [Description("Single shot, slow mode")]
    MeasureSingleSlow = 0x0001,

    [Description("Single shot, fast mode")]
    MeasureSingleFast = 0x0002,

    [Description("Continuous measure, auto mode")]
    MeasureContinuousAuto = 0x0004,

    [Description("Continuous measure, slow mode")]
    MeasureContinuousSlow = 0x0005,

    [Description("Continuous measure, fast mode")]
    MeasureContinuousFast = 0x0006
}
