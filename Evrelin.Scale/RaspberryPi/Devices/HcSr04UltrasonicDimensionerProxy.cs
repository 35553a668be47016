using System.Collections.ObjectModel;
using System.Diagnostics;
using Evrelin.Scale.Abstract;

namespace Evrelin.Scale.RaspberryPi.Devices
{
    /// <summary>
    /// Represents a proxy for an HC-SR04 ultrasonic dimensioner device, managing communication with its associated external process
    /// to measure package dimensions and retrieve sensor readings.
    /// </summary>
    public class HcSr04UltrasonicDimensionerProxy : ExternalProcessDimensionerProxyBase
    {
        private readonly int triggerPin;
        private readonly int echoPinX;
        private readonly int echoPinY;
        private readonly int echoPinZ;

        public HcSr04UltrasonicDimensionerProxy(string appPath, int triggerPinNumber, int echoPinXNumber, int echoPinYNumber, int echoPinZNumber) : base(appPath, true)
        {
            triggerPin = triggerPinNumber;
            echoPinX = echoPinXNumber;
            echoPinY = echoPinYNumber;
            echoPinZ = echoPinZNumber;
        }

        /// <summary>
        /// Arguments are positional: trigger, then the X, Y and Z echo pins. Reordering these lines
        /// changes what the external process receives.
        /// </summary>
        protected override void ConfigureProcessStartInfo(ProcessStartInfo processStartInfo)
        {
            // ArgumentList quotes each entry separately, so no manual escaping is needed.
            Collection<string>? arguments = processStartInfo.ArgumentList;

            arguments.Add($"{triggerPin}");
            arguments.Add($"{echoPinX}");
            arguments.Add($"{echoPinY}");
            arguments.Add($"{echoPinZ}");
        }
    }
}
