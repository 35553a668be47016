/*
 * Builds a short hardware label from a HardwareKey by mapping its weight sensor kind and
 * dimensioner kind to codes and joining them with a slash.
 */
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
                // Null or non-key values get a fixed sample label.
                return "A/HX/VL";
            }

            string analog = key.WeightSensorKind switch
            {
                WeightSensorKind.None => "???",
                WeightSensorKind.Kern => "HX",
                WeightSensorKind.Ads => "ADS",
                WeightSensorKind.Usb => "X",
                WeightSensorKind.Uart => "XU",
                _ => "???"
            };

            // Unknown maps to null so the filter below drops it: Kern with Unknown gives "HX",
            // Kern with LaserVL53L1X gives "HX/VL".
            string? distance = key.DimensionerKind switch
            {
                DimensionerKind.Unknown => null,
                DimensionerKind.UltrasonicHCSR04 => "HC",
                DimensionerKind.LaserVL53L1X => "VL",
                DimensionerKind.EXTERNAL_DeWalt => "XD",
                DimensionerKind.EXTERNAL_JRT => "XJ",
                _ => "???"
            };

            // The sensor code is never blank, so the label always has at least one part.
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
