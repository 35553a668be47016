/*
 * Wraps a dimensional factor for display: the factor's formatted text, and a "/ value" divisor
 * text that is empty when the value is zero.
 */
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Avalonia.Models {
    public record DimensionalFactorDataContext(DimensionalFactorValue Source) {
        public string DisplayValue => Source.Factor.FormatValue();

        public string FactorDisplayValue => Source.Value == 0 ? string.Empty : $"/ {Source.Value}";

        public override string ToString() => DisplayValue;
    }
}
