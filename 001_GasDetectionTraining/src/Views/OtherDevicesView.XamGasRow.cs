/*
 * Builds the per-gas row layout that OtherDevicesView uses as an item template, with a resource
 * lookup helper behind it. The factory creates a two-column, two-row grid holding the gas name,
 * the value and the unit. Position, spacing, sizes and alignment all come from bindings on each
 * item's binding context, so one template can take several arrangements. FindResource resolves
 * colours and converters first from the view and then from the application.
 */
using GasDetectionTraining.Business.Domain;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    public partial class OtherDevicesView : AbsoluteLayout
    {
        private DataTemplate CreateGasReadingTemplate()
        {
            // The factory lambda runs once for each realised item, so every row gets its own
            // controls.
            return new DataTemplate(() =>
            {
                // Colour (1,0,0,0) is red with zero alpha, which makes the grid fully transparent.
                var grid = new Grid
                {
                    BackgroundColor = new Color(1, 0, 0, 0),
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.Center
                };
                // GasRow positions this row within the parent grid, not within this grid.
                grid.SetBinding(Grid.RowProperty, "GasRow");
                grid.SetBinding(Grid.RowSpacingProperty, "RowSpacing");
                // Column 0 is star-sized and takes the name, while the Auto column 1 fits the
                // value.
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var valueStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // ValueRow and ValueRowSpan let the value fill both rows beside the name, or share
                // a row with it.
                valueStack.SetBinding(Grid.RowProperty, "ValueRow");
                valueStack.SetBinding(Grid.RowSpanProperty, "ValueRowSpan");
                Grid.SetColumn(valueStack, 1);

                var valueLabel = new Label
                {
                    BackgroundColor = (Color)FindResource("LabelDebugBackground"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontFamily = PlatformFont("Fonts/zig.ttf", "Zig")
                };
                valueLabel.SetBinding(Label.FontSizeProperty, "ValueFontSize");
                valueLabel.SetBinding(Label.TextProperty, "FormattedValue");
                valueLabel.SetBinding(View.VerticalOptionsProperty, "LabelVerticalOptions");
                valueStack.Children.Add(valueLabel);
                grid.Children.Add(valueStack);

                var gasNameLabel = new Label
                {
                    BackgroundColor = (Color)FindResource("LabelDebugBackground"),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = PlatformFont("Fonts/pixelfj8pt1.ttf", "pixelFJ8pt1")
                };
                gasNameLabel.SetBinding(Grid.RowProperty, "GasNameRow");
                Grid.SetColumn(gasNameLabel, 0);
                gasNameLabel.SetBinding(Label.FontSizeProperty, "LabelFontSize");
                gasNameLabel.SetBinding(Label.TextProperty, "GasName");
                grid.Children.Add(gasNameLabel);

                var unitLabel = new Label
                {
                    BackgroundColor = (Color)FindResource("LabelDebugBackground"),
                    FontFamily = PlatformFont("Fonts/pixelfj8pt1.ttf", "pixelFJ8pt1")
                };
                // The unit always sits in the second row. UnitColumn picks whether it falls under
                // the name or under the value.
                Grid.SetRow(unitLabel, 1);
                unitLabel.SetBinding(Grid.ColumnProperty, "UnitColumn");
                unitLabel.SetBinding(Label.FontSizeProperty, "LabelFontSize");
                unitLabel.SetBinding(View.HorizontalOptionsProperty, "UnitHorizontalOptions");
                // EnumConverter turns the Unit value into display text.
                unitLabel.SetBinding(Label.TextProperty, new Binding("Unit", converter: (IValueConverter)FindResource("EnumConverter")));
                unitLabel.SetBinding(View.VerticalOptionsProperty, "UnitVerticalOptions");
                grid.Children.Add(unitLabel);

                return grid;
            });
        }

        /// <summary>
        /// Lookup order matters: a key in this view's Resources hides the same key in
        /// Application.Current.Resources. Null is returned when neither dictionary holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
