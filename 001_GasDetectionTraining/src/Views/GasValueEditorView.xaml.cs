/*
 * Page for editing gas values; pressing the hardware back button sets CanValueEditorOpened to true
 * on the bound GasValueEditorViewModel, then navigates back as usual.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GasDetectionTraining.ViewModels;

namespace GasDetectionTraining.Views {
    public partial class GasValueEditorView : ContentPage {
        public GasValueEditorView() {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed() {
            (BindingContext as GasValueEditorViewModel).CanValueEditorOpened = true;
            // Returning the base result keeps the platform's default back handling after the flag
            // is set.
            return base.OnBackButtonPressed();
        }
    }
}
