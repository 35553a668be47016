/*
 * Picks a wifi icon for a ConnectionState and loads it through the shared bitmap cache, so
 * repeated bindings reuse one Bitmap per URI.
 */
using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;
using Avalonia;
using Avalonia.Platform;
using Evrelin.Scale.Enums;
using System;
using System.Globalization;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class NetworkConnectivityValueConverter : BaseBitmapValueConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or another type returns the text "?" rather than an image.
            if (value is not ConnectionState connectionState)
            {
                return "?";
            }

            // Undefined enum values get the unknown-icon asset, not the question-square used by
            // other converters.
            var imageSource = connectionState switch
            {
                ConnectionState.Disconnected => "avares://Evrelin.Scale.Avalonia/Assets/wifi-error.png",
                ConnectionState.Connecting => "avares://Evrelin.Scale.Avalonia/Assets/wifi-altert.png",
                ConnectionState.Connected => "avares://Evrelin.Scale.Avalonia/Assets/wifi-full.png",
                _ => "avares://Evrelin.Scale.Avalonia/Assets/unknown-icon.png",
            };

            return GetFromStore(imageSource);
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
