/*
 * Builds, in code, the grid row that shows an item's alarm state on the gas monitor trainer page.
 * LoadAlarmDataTemplate lays out a one-row grid with a caption and a strip of three images, each
 * made by CreateAlarmImage. The images and the tap command bind to the row's binding context, so
 * that context must supply ActualAlarm and ChangeActualValue. Styles and converters are fetched by
 * key through FindStaticResource.
 */
using System;
using System.Threading.Tasks;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Xfvvm.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [Preserve]
    public partial class GasMonitorTrainerView : Xamarin.Forms.ContentPage, IDisposable
    {
        /// <summary>
        /// Builds the row of the alarm: a caption on the left and the warning, error
        /// and battery images on the right, bound to the actual alarm of the item.
        /// </summary>
        private object LoadAlarmDataTemplate()
        {
            // Three equal star columns split the width into thirds: the caption takes the first
            // third, and the alarm strip spans the other two, at a fixed height of 60.
            Grid grid = new Grid { ColumnSpacing = 1d };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60d) });

            StackLayout captionLayout = new StackLayout();
            Grid.SetColumn(captionLayout, 0);
            captionLayout.Style = (Style)FindStaticResource("CellLightStyle");
            Label captionLabel = new Label
            {
                Text = (string)new TranslateExtension { Key = "GasMonitorTraining_Alarm_Label" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            captionLayout.Children.Add(captionLabel);
            grid.Children.Add(captionLayout);

            StackLayout alarmsLayout = new StackLayout();
            Grid.SetColumn(alarmsLayout, 1);
            Grid.SetColumnSpan(alarmsLayout, 2);
            alarmsLayout.Orientation = StackOrientation.Horizontal;
            alarmsLayout.Style = (Style)FindStaticResource("CellDarkStyle");
            alarmsLayout.Padding = new Thickness(7d, 0d, 15d, 0d);

            // Tapping anywhere on the strip, not on one image, runs the context's
            // ChangeActualValue command, with the context itself (path ".") as the parameter.
            TapGestureRecognizer tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ChangeActualValue"));
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            alarmsLayout.GestureRecognizers.Add(tapRecognizer);

            // All three images bind the same ActualAlarm value, but each converter gets a
            // different GasMonitorAlarm parameter, so it can choose the image for its own alarm
            // kind. Start, Center and End spread the images across the strip.
            alarmsLayout.Children.Add(CreateAlarmImage("WarningAlarmImageSwitchConverter", GasMonitorAlarm.Warning, LayoutOptions.Start));
            alarmsLayout.Children.Add(CreateAlarmImage("ErrorAlarmImageSwitchConverter", GasMonitorAlarm.Error, LayoutOptions.Center));
            alarmsLayout.Children.Add(CreateAlarmImage("BatteryAlarmImageSwitchConverter", GasMonitorAlarm.Battery, LayoutOptions.End));
            grid.Children.Add(alarmsLayout);

            return grid;
        }

        /// <summary>
        /// Creates an image whose source follows the actual alarm through the given converter.
        /// </summary>
        private Image CreateAlarmImage(string converterKey, GasMonitorAlarm alarm, LayoutOptions horizontalOptions)
        {
            Image image = new Image();
            image.SetBinding(Image.SourceProperty, new Binding("ActualAlarm",
                converter: (IValueConverter)FindStaticResource(converterKey),
                converterParameter: alarm));
            image.VerticalOptions = LayoutOptions.CenterAndExpand;
            image.HorizontalOptions = horizontalOptions;
            return image;
        }

        /// <summary>
        /// Looks up a resource in the page resources first and then in the application ones.
        /// </summary>
        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page entry hides an application entry with
            // the same key.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            // A key found in neither dictionary yields null, and the callers' casts then give a
            // null style or converter instead of throwing.
            return null;
        }
    }
}
