/*
 * Bindable platform and product name of a receiver. Platform starts at the enum's default value
 * and the name at an empty string until they are set.
 */
using ReactiveUI;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Avalonia.Models {
    public class ReceiverMetaDataContext : ReactiveObject {
        private Platform platform;

        public Platform Platform {
            get => platform;
            set => this.RaiseAndSetIfChanged(ref platform, value);
        }

        private string productName = string.Empty;

        public string ProductName {
            get => productName;
            set => this.RaiseAndSetIfChanged(ref productName, value);
        }
    }
}
