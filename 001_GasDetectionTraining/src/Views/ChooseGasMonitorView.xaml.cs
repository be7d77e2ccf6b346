/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class ChooseGasMonitorView : ContentPage
    {
        public ChooseGasMonitorView()
            : base()
        {
            // Builds the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
