/*
 * Content page whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestView : ContentPage
	{
		public TestView ()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent ();
		}
	}
}
