/*
 * Splits one dimensioner reading into whole and fractional display text; the parameter string
 * picks width, height or length and which part to show.
 */
using Avalonia.Data.Converters;
using Evrelin.Scale.Avalonia.Models;
using System;
using System.Globalization;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class DimensionerReadingsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not DimensionsDataContext context)
            {
                return "?";
            }

            // Any other parameter, null included, throws NotSupportedException.
            return parameter switch
            {
                "Whole_Width" => ResolveWholeValue(context.Width),
                "Whole_Height" => ResolveWholeValue(context.Height),
                "Whole_Length" => ResolveWholeValue(context.Length),
                "Dec_Width" => ResolveDecimalValue(context.Width),
                "Dec_Height" => ResolveDecimalValue(context.Height),
                "Dec_Length" => ResolveDecimalValue(context.Length),
                _ => throw new NotSupportedException(),
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Rounding first makes a reading just under an integer count as it: with 2 places, 2.9999
        /// shows "3", not "2".
        /// </summary>
        private string ResolveWholeValue(double value)
        {
            return Math.Floor(Math.Round(value, Constants.DimensionerRawReadingsDecimalSpaces)).ToString();
        }

        /// <summary>
        /// Uses the same rounded floor, scales the remainder by 10^places and zero-pads it: with 2
        /// places, 3.07 gives "07", and 2.9999 leaves -0.01 that Abs turns into "00".
        /// </summary>
        private string ResolveDecimalValue(double value)
        {
            var decimalPlaces = Constants.DimensionerRawReadingsDecimalSpaces;
            var max = (int)Math.Pow(10, decimalPlaces);
            var wholeNumber = Math.Floor(Math.Round(value, decimalPlaces));
            var decimalNumber = Math.Abs((value - wholeNumber) * max);
            var zeroString = new string('0', decimalPlaces);

            return decimalNumber.ToString(zeroString);
        }
    }
}
