/*
 * Shows the current network's name for display, with a fallback text for null or non-network
 * values.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Evrelin.Scale.Network.Common.Models;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class CurrentlyConnectedNetworkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not WiredOrWirelessNetwork network)
            {
                return "Not connected";
            }

            // Match runs exactly one lambda, chosen by which kind of network the value holds; one
            // kind shows its SSID, the other its ViewName.
            return network.Match(
                network => network.SSID,
                network => network.ViewName
            );
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
