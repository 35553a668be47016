/*
 * Wraps a GPIO line opened for reading, Input by default, and exposes either the raw PinValue or a
 * bool.
 */
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Pins
{
    public class DataPin
    {
        private readonly GpioController controller;
        private readonly PinMode pinMode;
        private readonly int pin;

        public DataPin(GpioController controller, int pin, PinMode? requestedPinMode = null)
        {
            this.controller = controller;
            this.pin = pin;
            pinMode = requestedPinMode ?? PinMode.Input;
            this.controller.OpenPin(this.pin, pinMode);
        }

        public PinValue Read()
        {
            return controller.Read(pin);
        }

        /// <summary>
        /// Received data is bit inverted.
        /// </summary>
        public bool ReadIncomingBit()
        {
            // Returns true for High and false for Low; the infrared sensor negates this, so Low
            // counts as an object detected.
            return controller.Read(pin) == PinValue.High;
        }

        public void Close()
        {
            controller.ClosePin(pin);
        }
    }
}
