using GasDetectionTraining.ViewModels;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class CustomScenarioEditorView : ContentPage
    {
        public CustomScenarioEditorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hardware back sets the view model's flag so the editor may be opened again, then keeps
        /// default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            (BindingContext as CustomScenarioEditorViewModel).CanEditorOpened = true;
            return base.OnBackButtonPressed();
        }
    }
}
