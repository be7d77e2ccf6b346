/*
 * Xamarin.Forms page whose XAML is compiled at build time; its constructor only loads the
 * markup-defined content.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisclaimerView : ContentPage
    {
        public DisclaimerView()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
