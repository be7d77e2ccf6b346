/*
 * Builds a bar of two equal columns with a cancel button on the left and an accept button on the
 * right. Each button takes its text and its command from this control's own bindable properties,
 * so a page sets CancelText, AcceptText and the two commands on the bar, and the inner buttons
 * follow any later change.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.Controls
{
    /// <summary>
    /// Cancel and accept buttons side by side at the foot of a page.
    /// </summary>
    public class ButtonBar : ContentView
    {
        /// <summary>
        /// There is no default value, so the text stays null until a page sets it.
        /// </summary>
        public static readonly BindableProperty CancelTextProperty = BindableProperty.Create(nameof(CancelText), typeof(string), typeof(ButtonBar));
        public string CancelText
        {
            get { return (string)GetValue(CancelTextProperty); }
            set { SetValue(CancelTextProperty, value); }
        }

        public static readonly BindableProperty AcceptTextProperty = BindableProperty.Create(nameof(AcceptText), typeof(string), typeof(ButtonBar));
        public string AcceptText
        {
            get { return (string)GetValue(AcceptTextProperty); }
            set { SetValue(AcceptTextProperty, value); }
        }

        public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(ButtonBar));
        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(ButtonBar));
        public ICommand AcceptCommand
        {
            get { return (ICommand)GetValue(AcceptCommandProperty); }
            set { SetValue(AcceptCommandProperty, value); }
        }

        public ButtonBar()
        {
            // The cancel button is created first and goes into column 0, which puts it on the
            // left.
            var cancel = CreateButton("ButtonBarSecondaryStyle", nameof(CancelText), nameof(CancelCommand));
            var accept = CreateButton("ButtonBarPrimaryStyle", nameof(AcceptText), nameof(AcceptCommand));
            // ColumnSpacing 1 leaves a one-unit gap between the buttons. Both ColumnDefinitions
            // keep their default star width, so the two buttons split the width evenly.
            var grid = new Grid { ColumnSpacing = 1, RowSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // The arguments are column, then row: cancel goes to column 0 and accept to column 1,
            // both in row 0.
            grid.Children.Add(cancel, 0, 0);
            grid.Children.Add(accept, 1, 0);
            Content = grid;
        }

        private Button CreateButton(string style, string textProperty, string commandProperty)
        {
            var button = new Button();
            // The style is looked up by resource key as a dynamic resource, so the button follows
            // later changes to that resource entry.
            button.SetDynamicResource(StyleProperty, style);
            // The binding's source is the bar itself, not the button's BindingContext, so the
            // inner buttons read the bar's properties whatever context the page gives the bar.
            button.SetBinding(Button.TextProperty, new Binding(textProperty, source: this));
            button.SetBinding(Button.CommandProperty, new Binding(commandProperty, source: this));
            return button;
        }
    }
}
