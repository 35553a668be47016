/*
 * Picks a signal icon for a WifiNetwork: ToEnum buckets its raw SignalLevel into a SignalStrength,
 * ToImage picks a locked or plain icon by IsSecured, and the chosen URI is loaded through the base
 * converter's shared bitmap cache.
 */
using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;
using Avalonia;
using Evrelin.Scale.Network.Common.Enums;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Wifi.Common.Extensions;
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class NetworkStrengthBitmapValueConverter : BaseBitmapValueConverter, IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null or another type returns the text "?" instead of an image.
            if (value is not WifiNetwork network)
            {
                return "?";
            }

            // The bucket thresholds come from ToEnum, so changing them changes which icon each
            // level shows.
            var signalStrength = network.SignalLevel.ToEnum();
            return GetFromStore(ToImage(signalStrength, network));
        }

        /// <summary>
        /// One-way only; binding back throws.
        /// </summary>
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unknown and undefined strengths show the question-square in both branches, so a lock
        /// only appears with a known level; for example a secured network at Good strength gets the
        /// medium lock icon.
        /// </summary>
        private string ToImage(SignalStrength signalStrength, WifiNetwork network)
        {
            return network.IsSecured()
                ? signalStrength switch
                {
                    SignalStrength.Unknown => "avares://Evrelin.Scale.Avalonia/Assets/question-square.png",
                    SignalStrength.Weak => "avares://Evrelin.Scale.Avalonia/Assets/wifi-low-gray-lock.png",
                    SignalStrength.Good => "avares://Evrelin.Scale.Avalonia/Assets/wifi-med-gray-lock.png",
                    SignalStrength.Strong => "avares://Evrelin.Scale.Avalonia/Assets/wifi-full-gray-lock.png",
                    _ => "avares://Evrelin.Scale.Avalonia/Assets/question-square.png"
                }
                : signalStrength switch
                {
                    SignalStrength.Unknown => "avares://Evrelin.Scale.Avalonia/Assets/question-square.png",
                    SignalStrength.Weak => "avares://Evrelin.Scale.Avalonia/Assets/wifi-low-gray.png",
                    SignalStrength.Good => "avares://Evrelin.Scale.Avalonia/Assets/wifi-med-gray.png",
                    SignalStrength.Strong => "avares://Evrelin.Scale.Avalonia/Assets/wifi-full-gray.png",
                    _ => "avares://Evrelin.Scale.Avalonia/Assets/question-square.png"
                };
        }
    }
}
