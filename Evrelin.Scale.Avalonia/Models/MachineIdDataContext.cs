/*
 * Bindable pair of a machine id and its crc text. Both start empty, and
 * DataContextMapper.MapMachineId fills them as given.
 */
using ReactiveUI;

namespace Evrelin.Scale.Avalonia.Models {
    public class MachineIdDataContext : ReactiveObject {
        private string id = string.Empty;

        public string Id {
            get => id;
            set => this.RaiseAndSetIfChanged(ref id, value);
        }

        private string crc = string.Empty;

        public string Crc {
            get => crc;
            set => this.RaiseAndSetIfChanged(ref crc, value);
        }
    }
}
