/*
 * Value converter that shows an enum value as the text from its LocalizedString extension; a
 * non-enum or null value converts to null.
 */
using System;
using System.Globalization;
using GasDetectionTraining.Extensions;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm.Converters
{
    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValue = value as System.Enum;

            return enumValue?.LocalizedString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported, so bindings using this converter must be one-way
            // into the view.
            throw new NotImplementedException();
        }
    }
}
