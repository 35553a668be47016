/*
 * Maps a bound Platform value to an icon Bitmap, choosing an asset URI per platform and loading it
 * through the shared cache in the base converter.
 */
using Avalonia.Data.Converters;
using Evrelin.Scale.Enums;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using Avalonia.Media.Imaging;
using Avalonia;
using Avalonia.Platform;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class BitmapValueConverter : BaseBitmapValueConverter, IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null or any non-Platform value returns the text "?" instead of a bitmap.
            if (value is not Platform platform)
            {
                return "?";
            }

            // Unknown and any undefined enum value share the question-square icon.
            var imageSource = platform switch
            {
                Platform.Unknown => "avares://Evrelin.Scale.Avalonia/Assets/question-square.png",
                Platform.Web => "avares://Evrelin.Scale.Avalonia/Assets/browser.png",
                Platform.Mobile => "avares://Evrelin.Scale.Avalonia/Assets/mobile.png",
                Platform.Desktop => "avares://Evrelin.Scale.Avalonia/Assets/desktop.png",
                _ => "avares://Evrelin.Scale.Avalonia/Assets/question-square.png",
            };

            return GetFromStore(imageSource);
        }

        /// <summary>
        /// One-way only: writing back through the binding throws.
        /// </summary>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
