/*
 * Reading log filter marked with EnumGenerator; its Display names match what ToDisplayFast
 * returns, such as "Order #" for Order and "RMA" for Rma.
 */
using System.ComponentModel.DataAnnotations;
using EnumFastToStringGenerated;

namespace Evrelin.Scale.Enums
{
    [EnumGenerator]
    public enum ReadingLogFilter
    {
        [Display(Name = nameof(Order) + " #")]
        Order,
        
        [Display(Name = nameof(Product))]
        Product,
        
        [Display(Name = "RMA")]
        Rma,
        
        [Display(Name = nameof(Reference))]
        Reference
    }
}
