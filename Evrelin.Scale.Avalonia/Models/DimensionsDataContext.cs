/*
 * Bindable box size for the views: three side lengths and a unit label. Each property raises a
 * ReactiveUI change notification only when the new value differs from the old one.
 */
using ReactiveUI;
using Evrelin.Scale.Core.Extensions;

namespace Evrelin.Scale.Avalonia.Models {
    public class DimensionsDataContext : ReactiveObject {
        private double width;

        public double Width {
            get => width;
            set => this.RaiseAndSetIfChanged(ref width, value);
        }

        private double height;

        public double Height {
            get => height;
            set => this.RaiseAndSetIfChanged(ref height, value);
        }

        private double length;

        /// <summary>
        /// DataContextMapper fills this from the Z side of Dimensions.
        /// </summary>
        public double Length {
            get => length;
            set => this.RaiseAndSetIfChanged(ref length, value);
        }

        private string unit = string.Empty;

        public string Unit {
            get => unit;
            set => this.RaiseAndSetIfChanged(ref unit, value);
        }
    }
}
