/*
 * Xamarin.Forms page that sets its view model's CanDeviceSensorsOpened flag to true when the
 * hardware back button is pressed, before default back handling.
 */
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class CustomDeviceSensorsView : ContentPage
    {
        public CustomDeviceSensorsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model must already be set as BindingContext, since the as-cast yields null for
        /// any other type.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            (BindingContext as CustomDeviceSensorsViewModel).CanDeviceSensorsOpened = true;

            // Returning the base result keeps the platform's normal back navigation.
            return base.OnBackButtonPressed();
        }
    }
}
