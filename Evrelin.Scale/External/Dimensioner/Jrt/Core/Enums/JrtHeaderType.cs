/*
 * The first byte of a frame. The reader skips any byte that maps to None.
 */
using System.ComponentModel;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

public enum JrtHeaderType : byte
{
    None = 0x00,

    [Description("A regular communication header.")]
    CommandFrame = 0xAA,

    [Description("An error frame header.")]
    ErrorFrame = 0xEE
}
