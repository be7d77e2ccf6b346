/*
 * Builds the visual tree for one gas row of the custom scenario editor as a three-column grid: the
 * gas name and unit, the first alarm phase value and the second alarm phase value. Each part binds
 * to properties of the row's binding context, and some bind through its Parent property to
 * settings shared by the whole table. Styles and converters are looked up by key through
 * FindResource, first in the parentValues elements and then in the application. Any key that
 * cannot be found throws while the template is being built.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class CustomScenarioEditorView : ContentPage
    {
        private sealed partial class GasRowTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                grid.ColumnSpacing = 1d;
                // Three equal star columns share the width after spacing; for example, a
                // 300-unit-wide row with ColumnSpacing 1 has two gaps, so each column gets (300 -
                // 2) / 3, about 99.3 units.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // The single row has a fixed height of 60 rather than sizing to its content.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });

                var gasCell = new StackLayout();
                Grid.SetColumn(gasCell, 0);
                gasCell.Style = (Style)FindResource("CellLightStyle");

                var gasLabel = new Label();
                // The Gas value goes through EnumConverter to turn the enum into display text.
                gasLabel.SetBinding(Label.TextProperty, new Binding("Gas", converter: (IValueConverter)FindResource("EnumConverter")));
                gasLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                gasCell.Children.Add(gasLabel);

                var unitLabel = new Label();
                unitLabel.Style = (Style)FindResource("LabelSubStyle");
                unitLabel.SetBinding(Label.TextProperty, new Binding("Unit"));
                unitLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                gasCell.Children.Add(unitLabel);

                grid.Children.Add(gasCell);

                var firstAlarmCell = new StackLayout();
                Grid.SetColumn(firstAlarmCell, 1);
                // When Parent.FirstPhaseColumnSpan is 2, this cell also covers column 2. That
                // column is left empty when Parent.HasSecondPhase hides the second cell.
                firstAlarmCell.SetBinding(Grid.ColumnSpanProperty, new Binding("Parent.FirstPhaseColumnSpan"));
                // FirstAlarm drives the background here and the text colours of both labels below,
                // through three different converters, so the alarm state sets the whole cell's
                // look.
                firstAlarmCell.SetBinding(VisualElement.BackgroundColorProperty, new Binding("FirstAlarm", converter: (IValueConverter)FindResource("AlarmBackgroundColorConverter")));
                firstAlarmCell.Style = (Style)FindResource("CellDarkStyle");

                var firstValueTap = new TapGestureRecognizer();
                // The command comes from the row's EditFirstValue, so a tap anywhere on the cell
                // runs it, not only a tap on the value text.
                firstValueTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditFirstValue"));
                firstAlarmCell.GestureRecognizers.Add(firstValueTap);

                var firstValueLabel = new Label();
                firstValueLabel.SetBinding(Label.TextProperty, new Binding("FirstValue"));
                firstValueLabel.SetBinding(Label.TextColorProperty, new Binding("FirstAlarm", converter: (IValueConverter)FindResource("AlarmTextColorConverter")));
                firstValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                firstAlarmCell.Children.Add(firstValueLabel);

                var firstValueDetailsLabel = new Label();
                // The Micro named size keeps the details line smaller than the value above it.
                firstValueDetailsLabel.Font = Font.SystemFontOfSize(NamedSize.Micro);
                firstValueDetailsLabel.SetBinding(Label.TextProperty, new Binding("FirstValueDetails"));
                firstValueDetailsLabel.SetBinding(Label.TextColorProperty, new Binding("FirstAlarm", converter: (IValueConverter)FindResource("AlarmUnitTextColorConverter")));
                firstValueDetailsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                firstAlarmCell.Children.Add(firstValueDetailsLabel);

                grid.Children.Add(firstAlarmCell);

                var secondAlarmCell = new StackLayout();
                Grid.SetColumn(secondAlarmCell, 2);
                secondAlarmCell.SetBinding(VisualElement.BackgroundColorProperty, new Binding("SecondAlarm", converter: (IValueConverter)FindResource("AlarmBackgroundColorConverter")));
                // The second cell is hidden whenever the parent's HasSecondPhase is false; its
                // bindings otherwise mirror the first cell's, using the Second* properties.
                secondAlarmCell.SetBinding(VisualElement.IsVisibleProperty, new Binding("Parent.HasSecondPhase"));
                secondAlarmCell.Orientation = StackOrientation.Vertical;
                secondAlarmCell.Style = (Style)FindResource("CellDarkStyle");

                var secondValueTap = new TapGestureRecognizer();
                secondValueTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditSecondValue"));
                secondAlarmCell.GestureRecognizers.Add(secondValueTap);

                var secondValueLabel = new Label();
                secondValueLabel.SetBinding(Label.TextProperty, new Binding("SecondValue"));
                secondValueLabel.SetBinding(Label.TextColorProperty, new Binding("SecondAlarm", converter: (IValueConverter)FindResource("AlarmTextColorConverter")));
                secondValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                secondAlarmCell.Children.Add(secondValueLabel);

                var secondValueDetailsLabel = new Label();
                secondValueDetailsLabel.Font = Font.SystemFontOfSize(NamedSize.Micro);
                secondValueDetailsLabel.SetBinding(Label.TextProperty, new Binding("SecondValueDetails"));
                secondValueDetailsLabel.SetBinding(Label.TextColorProperty, new Binding("SecondAlarm", converter: (IValueConverter)FindResource("AlarmUnitTextColorConverter")));
                secondValueDetailsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                secondAlarmCell.Children.Add(secondValueDetailsLabel);

                grid.Children.Add(secondAlarmCell);

                // The grid is returned as object, so callers cast it to a View before using it.
                return grid;
            }

            private object FindResource(string key)
            {
                // Entries are searched in order, and the first VisualElement whose Resources holds
                // the key wins. Entries that are not a VisualElement are skipped, and a null
                // parentValues goes straight to the application lookup.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        var provider = parent as VisualElement;
                        if (provider != null && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Application-level resources are the fallback, and this lookup is skipped when
                // Application.Current is null.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                // Throwing rather than returning null means a misspelled or missing key makes
                // LoadDataTemplate fail at once, instead of the cast in the caller yielding an
                // unstyled cell.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
