/*
 * Maps a SensorAlarm value to one of two configurable colors for one-way bindings; the value must
 * be a SensorAlarm, or the cast throws.
 */
using System;
using System.Globalization;
using GasDetectionTraining.Business.Domain;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public class AlarmColorConverter : IValueConverter
    {
        public Color AlarmColor { get; set; }
        public Color DefaultColor { get; set; }
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = (SensorAlarm) value;
            // With a parameter, only an exact match picks AlarmColor. For example, value A1 with
            // parameter A2 gives DefaultColor.
            if (parameter != null)
            {
                return val == (SensorAlarm) parameter ? AlarmColor : DefaultColor;
            }

            // Without a parameter, both A1 and A2 pick AlarmColor, and any other level picks
            // DefaultColor.
            if (val == SensorAlarm.A1) return AlarmColor;
            if (val == SensorAlarm.A2) return AlarmColor;
            return DefaultColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
