/*
 * Measurement filter marked with EnumGenerator; each Display name equals its member name, and
 * ToDisplayFast returns those same strings.
 */
using System.ComponentModel.DataAnnotations;
using EnumFastToStringGenerated;

namespace Evrelin.Scale.Enums
{
    [EnumGenerator]
    public enum ProductMeasurementFilter
    {
        [Display(Name = nameof(Case))]
        Case,
        
        [Display(Name = nameof(Product))]
        Product,
        
        [Display(Name = nameof(Shipping))]
        Shipping
    }
}
