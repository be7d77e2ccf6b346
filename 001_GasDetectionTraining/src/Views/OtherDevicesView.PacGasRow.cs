/*
 * Builds, in code, the item template for one gas reading. It is a three-column grid with a large
 * digital-font value spanning every column, and a unit label below it in the fixed 115-unit middle
 * column. Both labels bind to properties of the item's binding context. The unit text goes through
 * a converter taken from this view's resources first, then the application's. Fonts are chosen per
 * platform.
 */
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    public partial class OtherDevicesView : AbsoluteLayout
    {
        private DataTemplate CreateGasValueTemplate()
        {
            // The factory lambda runs each time the template is instantiated, so every row gets
            // its own grid and its own converter lookup.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    BackgroundColor = new Color(1, 0, 0, 0),
                    IsClippedToBounds = true
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(115) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // Row 0 is a fixed 20-unit gap, row 1 sizes to the value text, and row 2 takes the
                // remaining height for the unit.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition());

                var valueLabel = new Label
                {
                    FontSize = 60,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontFamily = PlatformFont("Fonts/digital_dream.ttf", "Digital dream")
                };
                Grid.SetRow(valueLabel, 1);
                Grid.SetColumn(valueLabel, 0);
                Grid.SetColumnSpan(valueLabel, 3);
                valueLabel.SetBinding(Label.TextProperty, "FormattedValue");
                grid.Children.Add(valueLabel);

                var unitLabel = new Label
                {
                    FontSize = 30,
                    VerticalOptions = LayoutOptions.Start,
                    FontFamily = PlatformFont("Fonts/galrodor_sans_regular.ttf", "GalrodorSanReg")
                };
                Grid.SetRow(unitLabel, 2);
                Grid.SetColumn(unitLabel, 1);
                // The unit's alignment inside its column comes from the item.
                unitLabel.SetBinding(View.HorizontalOptionsProperty, "PacUnitHorizontalOptions");
                unitLabel.SetBinding(Label.TextProperty, "Unit", converter: FindConverter("EnumConverter"));
                grid.Children.Add(unitLabel);

                return grid;
            });
        }

        private IValueConverter FindConverter(string key)
        {
            // Resources can be null when the view defines none, so that case falls through to the
            // application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (IValueConverter)value;
            }
            // The application dictionary is indexed directly, so a key missing there as well
            // raises an exception.
            return (IValueConverter)Application.Current.Resources[key];
        }

        /// <summary>
        /// Any platform other than Android or iOS gets null, which leaves the label on its default
        /// font.
        /// </summary>
        private static string PlatformFont(string android, string ios)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return ios;
                default:
                    return null;
            }
        }
    }
}
