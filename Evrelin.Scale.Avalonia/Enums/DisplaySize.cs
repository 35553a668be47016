using System.ComponentModel.DataAnnotations;

namespace Evrelin.Scale.Avalonia.Enums;

public enum DisplaySize
{
    [Display(Name = "10\"")]
    Ten,
    [Display(Name = "3.5\"")]
    ThreePointFive
}
