/*
 * Picks one of two bindable strings by comparing a bound value with the converter parameter: when
 * they are equal it returns NewString, and otherwise DefaultString. BindingValue chooses whether
 * both are compared as bool or int, and the constructor sets it to Int. Conversion runs one way
 * only.
 */
using System;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// Deriving from BindableObject lets NewString and DefaultString be set or bound in XAML.
    /// </summary>
    public class ChangeStringConverter : BindableObject, IValueConverter
    {
        public static readonly BindableProperty NewStringProperty = BindableProperty.Create("NewString",
            typeof(string), typeof(ChangeStringConverter), default(string));

        public static readonly BindableProperty DefaultStringProperty = BindableProperty.Create("DefaultString",
            typeof(string), typeof(ChangeStringConverter), default(string));

        public enum BindingValueType
        {
            Bool,
            Int
        }

        public BindingValueType BindingValue { get; set; }

        public string NewString
        {
            set
            {
                SetValue(NewStringProperty, value);
            }
            get
            {
                return (string)GetValue(NewStringProperty);
            }
        }

        public string DefaultString
        {
            set
            {
                SetValue(DefaultStringProperty, value);
            }
            get
            {
                return (string)GetValue(DefaultStringProperty);
            }
        }

        public ChangeStringConverter()
        {
            BindingValue = BindingValueType.Int;
        }

        public object Convert
            (object value, 
            Type targetType, 
            object parameter, 
            System.Globalization.CultureInfo culture)
        {
            // Both value and parameter are unboxed to the chosen type, so a null, or a parameter
            // of another type such as a string, throws instead of converting.
            switch (BindingValue)
            {
                case BindingValueType.Bool:
                    bool boolValue = (bool)value;
                    bool boolParameter = (bool)parameter;

                    return boolValue != boolParameter ? 
                        DefaultString : NewString;

                case BindingValueType.Int:
                default:
                    // Example: with value 3 and parameter 3 the result is NewString, and with
                    // value 2 it is DefaultString.
                    int intValue = (int)value;
                    int intParameter = (int)parameter;

                    return intValue != intParameter ? DefaultString : NewString;
            }
        }

        public object ConvertBack
            (object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Returns null, so nothing is written back to the source.
            return null;
        }
    }
}
