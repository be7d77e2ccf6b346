/*
 * Code-behind whose page layout comes entirely from its XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
	public partial class ChooseDemoGasMonitorView : ContentPage
	{
		public ChooseDemoGasMonitorView ()
		{
			InitializeComponent ();
		}
	}
}
