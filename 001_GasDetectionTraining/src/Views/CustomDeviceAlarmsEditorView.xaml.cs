/*
 * Xamarin.Forms page that, on a hardware back press, sets its view model's
 * CanCustomDeviceEditorOpened flag to true before the default back navigation runs.
 */
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    public partial class CustomDeviceAlarmsEditorView : ContentPage
    {
        public CustomDeviceAlarmsEditorView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as CustomDeviceAlarmsEditorViewModel).CanCustomDeviceEditorOpened = true;
            // The flag is set first, then the default back handling runs.
            return base.OnBackButtonPressed();
        }

    }
}
