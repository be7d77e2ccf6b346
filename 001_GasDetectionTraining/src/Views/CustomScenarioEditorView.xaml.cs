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

        // The row templates of the editor list; the gas row builder looks its resources up in
        // this page.
        private object LoadGasTemplate() => new GasRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private object LoadAlarmTemplate() => new CustomScenarioEditorAlarmRow();

        private sealed partial class GasRowTemplate
        {
            internal object[] parentValues;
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
