/*
 * Length units stored as a byte, each tagged with its abbreviation.
 */
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{

    public enum DimensionUnits : byte
    {
		[Format(Constants.Centimeters)]
        Centimeters,
		
		[Format(Constants.Inches)]
        Inches
    }
}
