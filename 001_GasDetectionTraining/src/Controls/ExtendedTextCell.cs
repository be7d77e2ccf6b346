using Xamarin.Forms;

namespace GasDetectionTraining.Controls
{
    /// <summary>
    /// Text cell that can show a disclosure indicator and a selection mark; the platform renderer
    /// draws both.
    /// </summary>
    public class ExtendedTextCell : TextCell
    {
        public static readonly BindableProperty ShowDisclosureProperty = BindableProperty.Create(nameof(ShowDisclosure), typeof(bool), typeof(ExtendedTextCell), false);
        public bool ShowDisclosure
        {
            get { return (bool)GetValue(ShowDisclosureProperty); }
            set { SetValue(ShowDisclosureProperty, value); }
        }

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ExtendedTextCell), false);
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
