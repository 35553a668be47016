/*
 * Bindable log line: a timestamp, the text, and a colour and font weight kept as strings. Each
 * setter notifies only when the value actually changes.
 */
using ReactiveUI;
using System;

namespace Evrelin.Scale.Avalonia.Models {
    public class LogEntryDataContext : ReactiveObject {
        /// <summary>
        /// Holds DateTime.MinValue until it is set.
        /// </summary>
        private DateTime timestamp;

        public DateTime Timestamp {
            get => timestamp;
            set => this.RaiseAndSetIfChanged(ref timestamp, value);
        }

        private string text = string.Empty;

        public string Text {
            get => text;
            set => this.RaiseAndSetIfChanged(ref text, value);
        }

        private string color = string.Empty;

        public string Color {
            get => color;
            set => this.RaiseAndSetIfChanged(ref color, value);
        }

        private string fontWeight = string.Empty;

        public string FontWeight {
            get => fontWeight;
            set => this.RaiseAndSetIfChanged(ref fontWeight, value);
        }
    }
}
