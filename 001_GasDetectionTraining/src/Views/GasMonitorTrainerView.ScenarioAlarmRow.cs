/*
 * Builds a one-row, three-column grid in code for a scenario alarm row: a light cell holding a
 * translated alarm caption, then two dark tappable cells that each show warning, error and battery
 * images. Each tappable cell binds its command to a path on the binding context and passes that
 * context as the parameter. Styles and converters are found by key, first in parentValues'
 * resources and then in the application resources.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GasDetectionTraining.Xfvvm;
using GasDetectionTraining.Xfvvm.Localization;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Views
{
    public partial class GasMonitorTrainerView : ContentPage
    {
        private sealed partial class ScenarioAlarmRowTemplate
        {
            internal object LoadDataTemplate()
            {
                // Three equal star columns split the width evenly, and the single row has a fixed
                // height of 60.
                var grid = new Grid
                {
                    ColumnSpacing = 1,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(60) }
                    }
                };

                var alarmLabelCell = new StackLayout
                {
                    Style = (Style)FindResource("CellLightStyle")
                };
                Grid.SetColumn(alarmLabelCell, 0);
                // The caption comes from one call to TranslateExtension with a null service
                // provider, and the result is assigned as a plain string rather than bound.
                alarmLabelCell.Children.Add(new Label
                {
                    Text = (string)new TranslateExtension { Key = "GasMonitorTraining_Alarm_Label" }.ProvideValue(null),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                });
                grid.Children.Add(alarmLabelCell);

                // Column 1 shows ActualAlarm and its taps run ChangeActualValue; column 2 pairs
                // NextAlarm with ChangeNextValue.
                grid.Children.Add(CreateAlarmCell(1, "ChangeActualValue", "ActualAlarm"));
                grid.Children.Add(CreateAlarmCell(2, "ChangeNextValue", "NextAlarm"));

                return grid;
            }

            private StackLayout CreateAlarmCell(int column, string commandPath, string alarmPath)
            {
                var cell = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Style = (Style)FindResource("CellDarkStyle"),
                    Padding = new Thickness(7, 0, 15, 0)
                };
                Grid.SetColumn(cell, column);

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                // The "." path binds the parameter to the whole binding context, so the command
                // receives the row item itself.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                cell.GestureRecognizers.Add(tapGestureRecognizer);

                // All three images bind the same alarm path, and the converter parameter tells
                // each converter which alarm kind that image represents.
                cell.Children.Add(CreateAlarmImage(alarmPath, "WarningAlarmImageSwitchConverter", GasMonitorAlarm.Warning, LayoutOptions.Start));
                cell.Children.Add(CreateAlarmImage(alarmPath, "ErrorAlarmImageSwitchConverter", GasMonitorAlarm.Error, LayoutOptions.Center));
                cell.Children.Add(CreateAlarmImage(alarmPath, "BatteryAlarmImageSwitchConverter", GasMonitorAlarm.Battery, LayoutOptions.End));

                return cell;
            }

            private Image CreateAlarmImage(string alarmPath, string converterKey, GasMonitorAlarm alarm, LayoutOptions horizontalOptions)
            {
                var image = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = horizontalOptions
                };
                image.SetBinding(Image.SourceProperty, new Binding(alarmPath,
                    converter: (IValueConverter)FindResource(converterKey),
                    converterParameter: alarm));
                return image;
            }

            private object FindResource(string key)
            {
                // Parents are searched in enumeration order, and the first VisualElement whose
                // resources contain the key wins; other entries and null dictionaries are skipped.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // A missing key throws rather than returning null, so a misspelled style or
                // converter key fails while the template is being built.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
