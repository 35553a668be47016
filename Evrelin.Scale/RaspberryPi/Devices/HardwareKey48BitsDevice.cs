using Evrelin.Scale.Contracts;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Helpers;
using Evrelin.Scale.RaspberryPi.Pins;
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    /// <summary>
    /// Represents a hardware encryption key device (HID Key 48 Bits) that communicates with a Raspberry Pi
    /// via GPIO pins using a serial protocol based on clock, data, and latch signals.
    /// </summary>
    public sealed class HardwareKey48BitsDevice : IHardwareKeyDevice
    {
        /// <summary>
        /// 48 bits that all read high become 0xFFFFFFFFFFFF, and the final right shift turns that
        /// into this 47-bit all-ones value, which is treated as no board answering.
        /// </summary>
        private const long ValueWhenPcbNotConnected = 0x00007FFFFFFFFFFF;
        private const ushort DataLengthInBits = 48;

        private readonly ClockPin clockPin;
        private readonly ClockPin ldaPin;
        private readonly DataPin dataPin;

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareKey48BitsDevice"/> class,
        /// assigning GPIO pins for clock, data, and latch (LDA) lines.
        /// Supports modular hardware key setups via configurable GPIO pins.
        /// </summary>
        /// <param name="controller">
        /// GPIO controller handling pin communication with the hardware.
        /// </param>
        /// <param name="clockPinNumber">
        /// GPIO pin used to send clock pulses coordinating bit transfers.
        /// </param>
        /// <param name="dataPinNumber">
        /// GPIO pin used to read serialized data bits from the key device.
        /// </param>
        /// <param name="ldaPinNumber">
        /// GPIO pin used to latch the data, signaling the key to prepare the next 48 bits.
        /// </param>
        /// <remarks>
        /// Select available GPIO pins carefully to avoid conflicts and assess electrical compatibility.
        /// </remarks>
        public HardwareKey48BitsDevice(GpioController controller, int clockPinNumber, int dataPinNumber, int ldaPinNumber)
        {
            dataPin = new DataPin(controller, dataPinNumber);
            clockPin = new ClockPin(controller, clockPinNumber);
            ldaPin = new ClockPin(controller, ldaPinNumber, defaultPinValue: PinValue.High);
        }

        /// <summary>
        /// Latches, then clocks in 48 bits MSB first. Returns null when every bit read high.
        /// </summary>
        public long? TryReadRaw()
        {
            long result = 0;

            // The latch pulse comes before any clock pulse so the device loads a fresh 48-bit word
            // to shift out.
            ldaPin.TickTheClock();

            for (ushort counter = 0; counter < DataLengthInBits; counter++)
            {
                // Each bit is sampled after its clock pulse, so the tick must stay ahead of the
                // read.
                clockPin.TickTheClock();
                result <<= 1;

                if (dataPin.ReadIncomingBit())
                {
                    result += 1;
                }
            }
            // Drops the last bit sampled, so the result holds the first 47 bits read.
            result >>= 1;

            if (result == ValueWhenPcbNotConnected)
            {
                return null;
            }

            return result;
        }

        public HardwareKey? TryReadHardwareKey()
        {
            var result = TryReadRaw();

            if (result == null)
            {
                return null;
            }

            // The bool result is ignored; whatever TryParse leaves in the out value is returned.
            HardwareKeyParser.TryParse(result.Value, out var hardwareKey);

            return hardwareKey;
        }

        public HardwareKey? ReadHardwareKey()
        {
            var result = TryReadRaw();

            if (result == null)
            {
                return null;
            }

            return HardwareKeyParser.Parse(result.Value);
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls close the pins only once.
            if (!disposed)
            {
                disposed = true;

                ClosePins();
            }
        }

        private void ClosePins()
        {
            clockPin.Close();
            dataPin.Close();
            ldaPin.Close();
        }
    }
}
