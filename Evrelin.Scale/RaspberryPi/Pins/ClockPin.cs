/*
 * Drives a GPIO output that rests at an idle level and pulses once per tick, as used for the
 * 48-bit key reader's clock and latch lines.
 */
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Pins
{
    public class ClockPin
    {
        private readonly GpioController controller;
        private readonly int pin;
        private readonly PinValue defaultPinValue;

        public ClockPin(GpioController controller, int pin, PinValue? defaultPinValue = null)
        {
            this.controller = controller;
            this.pin = pin;
            this.defaultPinValue = defaultPinValue ?? PinValue.Low;
            this.controller.OpenPin(pin, PinMode.Output);
            this.controller.Write(pin, this.defaultPinValue);
        }

        public void TickTheClock()
        {
            // Idle Low gives High then Low; idle High gives Low then High; no delay sits between
            // the two writes.
            controller.Write(pin, defaultPinValue == PinValue.Low ? PinValue.High : PinValue.Low);
            controller.Write(pin, defaultPinValue);
        }

        public void Close()
        {
            controller.ClosePin(pin);
        }
    }
}
