/*
 * Lists the known hardware keys, with each enum value holding the 64-bit key itself so that a key
 * can be cast to and from long directly. The Display name repeats the key in hex and is what the
 * dump command prints for a recognised key.
 */
using System.ComponentModel.DataAnnotations;

namespace Evrelin.Scale.ModelSwitcher.Enums;

/// <summary>
/// The backing type is long because the keys are wider than 32 bits, and Program casts a selected
/// member straight to long before validating and storing it.
/// </summary>
public enum ModelHardwareKey : long
{
    [Display(Name = "0x4D82C198002B: August 2022, V1 (Micro)")]
    August_2022_External_V1 = 0x4D82C198002BL,

    [Display(Name = "0x4D12E11B2020: January 2023, V2 (Mini) with DeWalt Laser Sensors")]
    January_2023_Desktop_V2 = 0x4D12E11B2020L,

    [Display(Name = "0x4D12E0DB2069: January 2023, V2 with DeWalt Laser Sensors")]
    January_2023_Regular_V2 = 0x4D12E0DB2069L,

    [Display(Name = "0x4DA2E29C20A5: October 2023, V3 (Mini) with JRT Laser Sensors")]
    October_2023_Desktop_V2 = 0x4DA2E29C20A5L,

    [Display(Name = "0x4DA2E25C203F: October 2023, V3 with JRT Laser Sensors")]
    October_2023_Regular_V2 = 0x4DA2E25C203FL,

    [Display(Name = "0x4DB301A000EE: November 2024, V1 (Micro) with UART Scale")]
    November_2024_External_V1 = 0x4DB301A000EEL,
}
