/*
 * Xamarin.Forms page that, when the hardware back button is pressed, sets a flag on its bound view
 * model before the default back handling runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GasDetectionTraining.ViewModels;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDeviceEditorView : ContentPage
    {
        public CustomDeviceEditorView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // The binding context must already be a CustomDeviceEditorViewModel when back is
            // pressed.
            CustomDeviceEditorViewModel _viewModel = BindingContext as CustomDeviceEditorViewModel;
            _viewModel.CanCustomDeviceEditorOpened = true;

            // Returns the base result, so back navigation proceeds as usual.
            return base.OnBackButtonPressed();
        }
    }
}
