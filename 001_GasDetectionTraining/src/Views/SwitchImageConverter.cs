/*
 * Picks one of two image sources by comparing the bound value with the converter parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// ImageTrue when the value equals the converter parameter, else ImageFalse.
    /// </summary>
    public class SwitchImageConverter : IValueConverter
    {
        public ImageSource ImageTrue { get; set; }
        public ImageSource ImageFalse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The static Equals treats two nulls as equal and otherwise uses the value's own
            // Equals. For example, a boxed int 1 does not equal the string parameter "1", so
            // ImageFalse is returned.
            return Equals(value, parameter) ? ImageTrue : ImageFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only, and a binding that writes back throws.
            throw new NotImplementedException();
        }
    }
}
