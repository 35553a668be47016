using Avalonia.Data.Converters;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class HardwareKeyTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not HardwareKey key)
            {
                return "A/HX/VL";
            }

            string analog = key.WeightSensorKind switch
            {
                WeightSensorKind.Unknown => "???",
                WeightSensorKind.Hx711Analog => "HX",
                WeightSensorKind.Ads1015Analog => "ADS",
                WeightSensorKind.PennsylvaniaUsb => "X",
                WeightSensorKind.XtremeU212UsbOverSerial => "XU",
                _ => "???"
            };

            string? distance = key.DimensionerKind switch
            {
                DimensionerKind.None => null,
                DimensionerKind.Hcsr04Ultrasonic => "HC",
                DimensionerKind.Vl53l0xTimeOfFlight => "VL",
                DimensionerKind.DeWaltUsb => "XD",
                DimensionerKind.JrtUsb => "XJ",
                _ => "???"
            };

            IEnumerable<string> parts = new[] { analog, distance }
                .Where(part => !string.IsNullOrWhiteSpace(part));

            return string.Join('/', parts);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
