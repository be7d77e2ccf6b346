/*
 * Code-behind for the settings page, whose XAML is compiled at build time.
 */
using GasDetectionTraining.Xfvvm.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView
    {
        public SettingsView()
        {
            // Loads the XAML-declared controls.
            InitializeComponent();
        }
    }
}
