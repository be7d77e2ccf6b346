/*
 * Backs a Xamarin.Forms page that only loads its XAML-declared layout and adds no logic of its
 * own.
 */
using System.Windows.Input; using GasDetectionTraining.Controls; using GasDetectionTraining.Xfvvm.Localization; using GasDetectionTraining.Xfvvm.Behaviors; using Xamarin.Forms; using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using GasDetectionTraining.Xfvvm.Converters;

namespace GasDetectionTraining.Views
{
	public partial class CustomDevicesView : ContentPage
	{
		public CustomDevicesView ()
		{
			// Builds the controls declared in the page's XAML, so named elements stay null until
			// this call runs.
			InitializeComponent ();
		}
	}
}
