using System.Collections.Generic;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class CustomScenarioEditorView : ContentPage
    {
        private sealed partial class bg
        {
            /// <summary>
            /// Builds one editor row: a 3-column grid, 60 units high, with gas and unit, then the
            /// first and second alarm cells. Each call returns a new Grid, so rows share no view
            /// instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var xamlRoot = new Grid();
                // The 1-unit gap between equal star columns shows the grid background as a thin
                // divider between cells.
                xamlRoot.ColumnSpacing = 1d;
                xamlRoot.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") });
                xamlRoot.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") });
                xamlRoot.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") });
                xamlRoot.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("60") });

                var stackLayout1 = new StackLayout();
                Grid.SetColumn(stackLayout1, 0);
                stackLayout1.Style = (Style)FindResource("CellLightStyle");

                var label1 = new Label();
                // EnumConverter turns the Gas value into display text.
                label1.SetBinding(Label.TextProperty, new Binding("Gas", converter: (IValueConverter)FindResource("EnumConverter")));
                label1.VerticalOptions = LayoutOptions.CenterAndExpand;
                stackLayout1.Children.Add(label1);

                var label2 = new Label();
                label2.Style = (Style)FindResource("LabelSubStyle");
                label2.SetBinding(Label.TextProperty, new Binding("Unit"));
                label2.VerticalOptions = LayoutOptions.CenterAndExpand;
                stackLayout1.Children.Add(label2);

                xamlRoot.Children.Add(stackLayout1);

                var stackLayout2 = new StackLayout();
                Grid.SetColumn(stackLayout2, 1);
                // Bindings here resolve against the row item, so "Parent." reaches the owning
                // object. The first alarm cell can widen over the third column, e.g. to span 2
                // when the second cell is hidden.
                stackLayout2.SetBinding(Grid.ColumnSpanProperty, new Binding("Parent.FirstPhaseColumnSpan"));
                // The same FirstAlarm value drives the cell background and both label text
                // colours, so the converters must produce readable pairs for each alarm state.
                stackLayout2.SetBinding(VisualElement.BackgroundColorProperty, new Binding("FirstAlarm", converter: (IValueConverter)FindResource("AlarmBackgroundColorConverter")));
                stackLayout2.Style = (Style)FindResource("CellDarkStyle");

                // The tap is on the whole cell, not the label, so tapping anywhere in the cell
                // runs EditFirstValue.
                var tapGestureRecognizer1 = new TapGestureRecognizer();
                tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditFirstValue"));
                stackLayout2.GestureRecognizers.Add(tapGestureRecognizer1);

                var label3 = new Label();
                label3.SetBinding(Label.TextProperty, new Binding("FirstValue"));
                label3.SetBinding(Label.TextColorProperty, new Binding("FirstAlarm", converter: (IValueConverter)FindResource("AlarmTextColorConverter")));
                label3.VerticalOptions = LayoutOptions.CenterAndExpand;
                stackLayout2.Children.Add(label3);

                var label4 = new Label();
                // "Micro" is parsed as a named size, keeping the details line smaller than the
                // value above it.
                label4.Font = (Font)new FontTypeConverter().ConvertFromInvariantString("Micro");
                label4.SetBinding(Label.TextProperty, new Binding("FirstValueDetails"));
                label4.SetBinding(Label.TextColorProperty, new Binding("FirstAlarm", converter: (IValueConverter)FindResource("AlarmUnitTextColorConverter")));
                label4.VerticalOptions = LayoutOptions.CenterAndExpand;
                stackLayout2.Children.Add(label4);

                xamlRoot.Children.Add(stackLayout2);

                var stackLayout3 = new StackLayout();
                Grid.SetColumn(stackLayout3, 2);
                stackLayout3.SetBinding(VisualElement.BackgroundColorProperty, new Binding("SecondAlarm", converter: (IValueConverter)FindResource("AlarmBackgroundColorConverter")));
                // Hiding this cell is what leaves column 2 free for the span bound above; the two
                // Parent values should be kept consistent.
                stackLayout3.SetBinding(VisualElement.IsVisibleProperty, new Binding("Parent.HasSecondPhase"));
                stackLayout3.Orientation = StackOrientation.Vertical;
                stackLayout3.Style = (Style)FindResource("CellDarkStyle");

                var tapGestureRecognizer2 = new TapGestureRecognizer();
                tapGestureRecognizer2.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditSecondValue"));
                stackLayout3.GestureRecognizers.Add(tapGestureRecognizer2);

                var label5 = new Label();
                label5.SetBinding(Label.TextProperty, new Binding("SecondValue"));
                label5.SetBinding(Label.TextColorProperty, new Binding("SecondAlarm", converter: (IValueConverter)FindResource("AlarmTextColorConverter")));
                label5.VerticalOptions = LayoutOptions.CenterAndExpand;
                stackLayout3.Children.Add(label5);

                var label6 = new Label();
                label6.Font = (Font)new FontTypeConverter().ConvertFromInvariantString("Micro");
                label6.SetBinding(Label.TextProperty, new Binding("SecondValueDetails"));
                label6.SetBinding(Label.TextColorProperty, new Binding("SecondAlarm", converter: (IValueConverter)FindResource("AlarmUnitTextColorConverter")));
                label6.VerticalOptions = LayoutOptions.CenterAndExpand;
                stackLayout3.Children.Add(label6);

                xamlRoot.Children.Add(stackLayout3);

                return xamlRoot;
            }

            /// <summary>
            /// Resolves a resource key the way StaticResource does: enclosing elements in
            /// parentValues order first, then application resources. Throws KeyNotFoundException
            /// when neither has the key, so a missing style or converter fails when the template is
            /// built, not at bind time.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        var provider = parent as VisualElement;
                        if (provider != null && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
