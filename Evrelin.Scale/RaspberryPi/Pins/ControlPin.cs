/*
 * Switches a GPIO output between an off level chosen at construction and its opposite, so
 * active-low and active-high sensor power lines share one API.
 */
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Pins
{
    public class ControlPin
    {
        private readonly GpioController controller;
        private readonly int pin;
        private readonly PinValue defaultOffValue;

        public ControlPin(GpioController controller, int pin, PinValue defaultOffValue)
        {
            this.controller = controller;
            this.pin = pin;
            this.defaultOffValue = defaultOffValue;
            this.controller.OpenPin(pin, PinMode.Output);
            // Writing the off level right after opening leaves the powered device off until TurnOn
            // is called.
            this.controller.Write(pin, this.defaultOffValue);
        }

        public void TurnOff()
        {
            controller.Write(pin, defaultOffValue == PinValue.Low ? PinValue.Low : PinValue.High);
        }

        public void TurnOn()
        {
            controller.Write(pin, defaultOffValue == PinValue.Low ? PinValue.High : PinValue.Low);
        }

        public void Close()
        {
            controller.ClosePin(pin);
        }
    }
}
