/*
 * Bindable weight display state, filled by DataContextMapper.MapWeight. It holds ready-formatted
 * text alongside the raw value and unit. It also holds a pounds-and-ounces split, which is filled
 * only for weights in pounds and left at zero and false otherwise.
 */
using ReactiveUI;

namespace Evrelin.Scale.Avalonia.Models {
    public class WeightDataContext : ReactiveObject {
        private bool separateValueAndUnit;

        public bool SeparateValueAndUnit {
            get => separateValueAndUnit;
            set => this.RaiseAndSetIfChanged(ref separateValueAndUnit, value);
        }

        private string formattedValueAndUnit = string.Empty;

        public string FormattedValueAndUnit {
            get => formattedValueAndUnit;
            set => this.RaiseAndSetIfChanged(ref formattedValueAndUnit, value);
        }

        private string formattedValue = string.Empty;

        public string FormattedValue {
            get => formattedValue;
            set => this.RaiseAndSetIfChanged(ref formattedValue, value);
        }

        private double value;

        public double Value {
            get => value;
            // The field is reached through this.value because the setter's implicit parameter,
            // also called value, hides it.
            set => this.RaiseAndSetIfChanged(ref this.value, value);
        }

        private string unit = string.Empty;

        public string Unit {
            get => unit;
            set => this.RaiseAndSetIfChanged(ref unit, value);
        }

        private double pounds;

        /// <summary>
        /// Whole-pound part taken from GetPoundsAndOunces for pound weights; zero for any other
        /// unit.
        /// </summary>
        public double Pounds {
            get => pounds;
            set => this.RaiseAndSetIfChanged(ref pounds, value);
        }

        private double ounces;

        public double Ounces {
            get => ounces;
            set => this.RaiseAndSetIfChanged(ref ounces, value);
        }

        private bool hasNegativeParts;

        /// <summary>
        /// Comes from GetPoundsAndOunces for pound weights and is always false for other units.
        /// </summary>
        public bool HasNegativeParts {
            get => hasNegativeParts;
            set => this.RaiseAndSetIfChanged(ref hasNegativeParts, value);
        }
    }
}
