/*
 * Turns a ConnectionState into a status word, with "?" for null or another type and "Unknown
 * status" for an enum value outside the three listed states.
 */
using Avalonia.Data.Converters;
using Evrelin.Scale.Enums;
using System;
using System.Globalization;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class NetworkConnectivityStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not ConnectionState connectionState)
            {
                return "?";
            }

            // Undefined numeric values cast to the enum reach the discard arm.
            return connectionState switch
            {
                ConnectionState.Disconnected => "Disconnected",
                ConnectionState.Connecting => "Connecting",
                ConnectionState.Connected => "Connected",
                _ => "Unknown status",
            };
        }

        /// <summary>
        /// One-way only; binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
