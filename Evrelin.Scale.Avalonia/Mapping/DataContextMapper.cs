/*
 * Converts core measurement records into the bindable data contexts the views display. Weights in
 * pounds always use the less precise form and are split into pounds and ounces, whatever normalize
 * says. Other units use either the normalized or the less precise form, as asked. Dimensions are
 * either normalized or passed through a chain of emptying and trimming steps.
 */
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Avalonia.Mapping {
    public class DataContextMapper : IDataContextMapper {
        public MachineIdDataContext MapMachineId(string id, string crc) {
            return new() {
                Id = id,
                Crc = crc
            };
        }

        public WeightDataContext MapWeight(Weight source, bool normalize) {
            var lessPrecise = source.LessPrecise();

            // Only the non-pound branch reads this value; the pounds branch reads lessPrecise.
            var weight = normalize ? source.Normalize() : lessPrecise;

            if (source.Unit == WeightUnits.Pounds) {
                var (pounds, ounces, hasNegativeParts) = lessPrecise.GetPoundsAndOunces();

                return new() {
                    SeparateValueAndUnit = false,
                    FormattedValueAndUnit = lessPrecise.FormatPoundsAndOunces(),
                    FormattedValue = lessPrecise.FormatValueComponent(true),
                    Value = lessPrecise.Value,
                    Unit = lessPrecise.Unit.FormatValue(),
                    Pounds = pounds,
                    Ounces = ounces,
                    HasNegativeParts = hasNegativeParts
                };
            } else {
                return new() {
                    SeparateValueAndUnit = false,
                    FormattedValueAndUnit = weight.FormatValueComponentWithUnit(),
                    FormattedValue = weight.FormatValueComponent(normalize),
                    Value = weight.Value,
                    Unit = weight.Unit.FormatValue(),
                    Pounds = 0,
                    Ounces = 0,
                    HasNegativeParts = false
                };
            }
        }

        public DimensionsDataContext MapDimensions(Dimensions source, bool normalize) {
            // Without normalize, the empty checks run first, on the untruncated values, and then
            // Truncate(1) and RoundNegative apply. Reordering the chain changes which values get
            // emptied.
            var dimensions = normalize ?
                source.Normalize() :
                source.
                EmptyIfAnySideIsZero().
                EmptyIfAnySideIsNegative().
                EmptyIfAnySideIsMiniscule().
                Truncate(1).
                RoundNegative();

            // X, Y and Z map to Width, Height and Length, in that order.
            return new() {
                Width = dimensions.X,
                Height = dimensions.Y,
                Length = dimensions.Z,
                Unit = dimensions.Unit.FormatValue()
            };
        }
    }
}
