/*
 * Alarm editor page that, on hardware back press, sets its view model's CanAlarmEditorOpened to
 * true, then lets default back handling proceed.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class DeviceAlarmEditorView : ContentPage
    {
        public DeviceAlarmEditorView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            ((BindingContext as ViewModels.DeviceAlarmEditorViewModel) as ViewModels.DeviceAlarmEditorViewModel).CanAlarmEditorOpened = true;
            // The base result is returned, so normal back navigation still happens after the flag
            // is set.
            return base.OnBackButtonPressed();
        }
    }
}
