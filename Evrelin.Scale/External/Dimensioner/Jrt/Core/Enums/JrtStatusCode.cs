/*
 * Status codes carried as the single payload word of a status register frame. HandleStatusReg
 * converts the word with Enum.Parse on its decimal text. That call also accepts numbers that are
 * not declared here, so an unlisted code arrives as an unnamed value rather than an exception.
 * Members are not in numeric order, and only the numeric value matters when parsing.
 */
using System.ComponentModel;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

public enum JrtStatusCode : ushort
{
    [Description("No error.")]
    NoError = 0x0000,

    [Description("Input voltage is below 2.2VDC.")]
    LowPower = 0x0001,

    [Description("Ignorable internal error.")]
    IntErr = 0x0002,

    [Description("Temperature is below -20℃")]
    LowTemp = 0x0003,

    [Description("Temperature is more than 40℃")]
    HighTemp = 0x0004,

    [Description("Target is out of range - either too close or too far away.")]
    OutOfRange = 0x0005,

    [Description("Invalid measurement")]
    InvalidResult = 0x0006,

    [Description("Too low SNR. Backgroud light is too strong.")]
    StrongLight = 0x0007,

    [Description("Too low SNR. Laser signal is too weak.")]
    WeakLaser = 0x0008,

    [Description("Too low SNR. Laser signal is too strong.")]
    StrongLaser = 0x0009,

    [Description("Too low SNR. Laser signal is not stable.")]
    BadLaser = 0x000f,

    /// <summary>
    /// 0x0081 sits above the hardware fault range 0x000A to 0x0011, even though it is declared
    /// before it.
    /// </summary>
    [Description("Invalid frame received")]
    BadFrame = 0x0081,

    [Description("Hardware fault 1")]
    HwFault1 = 0x000A,

    [Description("Hardware fault 2")]
    HwFault2 = 0x000B,

    [Description("Hardware fault 3")]
    HwFault3 = 0x000C,

    [Description("Hardware fault 4")]
    HwFault4 = 0x000D,

    [Description("Hardware fault 5")]
    HwFault5 = 0x000E,

    [Description("Hardware fault 6")]
    HwFault6 = 0x0010,

    [Description("Hardware fault 7")]
    HwFault7 = 0x0011
}
