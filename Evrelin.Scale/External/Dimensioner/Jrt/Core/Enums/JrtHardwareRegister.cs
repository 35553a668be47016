/*
 * Device register addresses as 16-bit words. JrtReader checks request and response registers
 * against these members, then dispatches on the response register. Only five of them have a
 * payload decoder.
 */
using System.ComponentModel;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

public enum JrtHardwareRegister : ushort
{
    [Description("Sensor status register: REG_ERR_CODE")]
    StatusReg = 0x0000,

    [Description("Input voltage register: REG_BAT_VLTG")]
    VoltageReg = 0x0006,

    [Description("Module Serial Number")]
    ModuleSerialNumber = 0x000E,

    [Description("Module address register: REG_ADDRESS")]
    AddrReg = 0x0010,

    [Description("Module offset register: REG_OFFSET")]
    OffsetReg = 0x0012,

    [Description("Initiate measure register: REG_MEA_START")]
    StartReg = 0x0020,

    [Description("Measure result register: REG_MEA_RESULT")]
    ResultReg = 0x0022,

    [Description("Laser diode register: REG_CTRL_LD")]
    LaserReg = 0x01BE
}
