using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{
    public enum WeightUnits : byte
    {
        [Format(Constants.Kilograms)]
        Kilograms,

        [Format(Constants.Grams)]
        Grams,

        [Format(Constants.Pounds)]
        Pounds,

        [Format(Constants.Ounces)]
        Ounces
    }
}
