/*
 * Colours a device status: the bound value is classified into a StatusKind by the DeviceStatusKind
 * extension, and each kind maps to a fixed brush, with failures in tomato red.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using Evrelin.Scale.Avalonia.Extensions;
using System;
using System.Globalization;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class DeviceStatusColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only IConvertible values can be classified; null and other objects fall back to
            // black, as does any other kind.
            if (value is not IConvertible convertible)
            {
                return Brushes.Black;
            }

            var statusKind = convertible.DeviceStatusKind();

            return statusKind switch
            {
                Evrelin.Scale.Enums.StatusKind.Progress => Brushes.Gray,
                Evrelin.Scale.Enums.StatusKind.None => Brushes.DarkGray,
                Evrelin.Scale.Enums.StatusKind.Success => Brushes.White,
                Evrelin.Scale.Enums.StatusKind.Failure => Brushes.Tomato,
                _ => Brushes.Black
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
