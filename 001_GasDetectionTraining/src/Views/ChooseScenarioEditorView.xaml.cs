/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GasDetectionTraining.Xfvvm.Localization;

namespace GasDetectionTraining.Views
{
	public partial class ChooseScenarioEditorView : ContentPage
	{
	    public ChooseScenarioEditorView ()
		{
			// Builds the page from its XAML; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
