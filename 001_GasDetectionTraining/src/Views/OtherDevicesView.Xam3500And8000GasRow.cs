/*
 * Builds the visual row for one gas reading: a grid showing the gas name, its formatted value and
 * its unit side by side, with a gray divider line below. Every text and some layout values come
 * from bindings, so the object set as the row's binding context must expose GasName,
 * FormattedValue, LabelVerticalOptions, Unit, UnitVerticalOptions, GasRow and RowColor. The shared
 * resources LabelDebugBackground and EnumConverter are read from the application's resource
 * dictionary when the row is built, so they must already be registered.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace GasDetectionTraining.Views
{
    public partial class OtherDevicesView : AbsoluteLayout
    {
        private sealed partial class GasRowTemplate
        {
            /// <summary>
            /// Each call creates a new, independent set of views, so rows never share label
            /// instances; the grid is returned as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var gasNameLabel = new Label
                {
                    BackgroundColor = (Color)Application.Current.Resources["LabelDebugBackground"],
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = new OnPlatform<string>
                    {
                        Android = "Fonts/pixelfj8pt1.ttf",
                        iOS = "pixelFJ8pt1"
                    },
                };
                // The path is resolved against the grid's inherited binding context, not against
                // anything set here.
                gasNameLabel.SetBinding(Label.TextProperty, new Binding("GasName"));
                Grid.SetRow(gasNameLabel, 0);
                Grid.SetColumn(gasNameLabel, 0);

                var valueLabel = new Label
                {
                    BackgroundColor = (Color)Application.Current.Resources["LabelDebugBackground"],
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontFamily = new OnPlatform<string>
                    {
                        Android = "Fonts/zig.ttf",
                        iOS = "Zig"
                    },
                };
                valueLabel.SetBinding(Label.TextProperty, new Binding("FormattedValue"));
                // Bound rather than fixed, so each reading can choose its own vertical placement
                // of the value inside the centered stack.
                valueLabel.SetBinding(View.VerticalOptionsProperty, new Binding("LabelVerticalOptions"));

                var valueLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        valueLabel,
                    }
                };
                Grid.SetRow(valueLayout, 0);
                Grid.SetColumn(valueLayout, 1);

                var unitLabel = new Label
                {
                    BackgroundColor = (Color)Application.Current.Resources["LabelDebugBackground"],
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.End,
                    FontFamily = new OnPlatform<string>
                    {
                        Android = "Fonts/pixelfj8pt1.ttf",
                        iOS = "pixelFJ8pt1"
                    },
                };
                // The converter turns the Unit value into display text; without it the label would
                // show the raw value.
                unitLabel.SetBinding(Label.TextProperty, new Binding("Unit", converter: (IValueConverter)Application.Current.Resources["EnumConverter"]));
                unitLabel.SetBinding(View.VerticalOptionsProperty, new Binding("UnitVerticalOptions"));
                Grid.SetRow(unitLabel, 0);
                Grid.SetColumn(unitLabel, 2);

                var divider = new BoxView
                {
                    BackgroundColor = Color.Gray,
                    HeightRequest = 2,
                };
                Grid.SetRow(divider, 1);
                // Spanning all three columns in row 1 draws the divider under the whole row.
                Grid.SetColumnSpan(divider, 3);

                // Columns without a width take star sizing, so the value column fits its content
                // and the name and unit columns split the remaining width equally.
                var grid = new Grid
                {
                    IsClippedToBounds = true,
                    RowSpacing = 1.5,
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(),
                        new ColumnDefinition{ Width = GridLength.Auto },
                        new ColumnDefinition(),
                    },
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = GridLength.Auto },
                        new RowDefinition{ Height = GridLength.Auto },
                    },
                };
                // GasRow places this whole grid in a row of the enclosing grid, and RowColor tints
                // its background.
                grid.SetBinding(Grid.RowProperty, new Binding("GasRow"));
                grid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("RowColor"));
                // Row and column attached properties were set before adding, so each child lands
                // in its cell as soon as it joins the grid.
                grid.Children.Add(gasNameLabel);
                grid.Children.Add(valueLayout);
                grid.Children.Add(unitLabel);
                grid.Children.Add(divider);
                return grid;
            }
        }
    }
}
