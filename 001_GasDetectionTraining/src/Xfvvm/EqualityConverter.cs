using System;
using System.Globalization;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// True when the value equals the converter parameter; InvertLogic turns the result round.
    /// </summary>
    public class EqualityConverter : IValueConverter
    {
        public bool InvertLogic { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter) != InvertLogic;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
