/*
 * Xamarin.Forms page whose content comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LicenseTermsView : ContentPage
	{
		public LicenseTermsView ()
		{
			// Loads the XAML-declared controls; without this call the page shows nothing.
			InitializeComponent ();
		}
	}
}
