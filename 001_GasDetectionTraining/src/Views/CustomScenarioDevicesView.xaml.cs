/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class CustomScenarioDevicesView : ContentPage
    {
        public CustomScenarioDevicesView()
        {
            // Builds the controls declared in this page's XAML markup.
            InitializeComponent();
        }
    }
}
