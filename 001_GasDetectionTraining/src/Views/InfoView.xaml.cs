using GasDetectionTraining.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoView : ContentPage
    {
        public InfoView()
        {
            InitializeComponent();
        }

        private void OpenDataProtectionUri_Tapped(object sender, EventArgs e)
        {
            // The returned task is discarded, so the tap handler returns at once while the system
            // opens the page, without awaiting the launch.
            _ = Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.vendor.example/Data-Protection"));
        }

        private void OpenLicenses_Tapped(object sender, EventArgs e)
        {
            // The tap only does something when the page is bound to an InfoViewModel; with any
            // other or no binding context it is ignored, and the command receives null.
            if (BindingContext is InfoViewModel infoViewModel)
                infoViewModel.OpenLicensesCommand.Execute(null);
        }
    }
}
