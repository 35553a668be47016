/*
 * Gives display text naming which kind of account a censored account record references.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Evrelin.Scale.Rest.ResponseModels;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class CensoredSimpleAccountTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any other type yields the not-assigned text.
            if (value is not CensoredSimpleAccount account)
            {
                return "Not assigned to any account";
            }

            // Arms are checked in order, so a record with both references reads "Team "; one with
            // neither asks for an update.
            return account switch
            {
                { EvnoLiaAccount: not null } => "Team ",
                { StandaloneAccount: not null } => "Account ",
                _ => "Update required",
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
