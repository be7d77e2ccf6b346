/*
 * Xamarin.Forms page that loads its XAML layout and, on a hardware back press, sets a flag on its
 * view model before running the default back handling.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using GasDetectionTraining.Xfvvm.Localization;
using GasDetectionTraining.Controls;
using GasDetectionTraining.ViewModels;

namespace GasDetectionTraining.Views
{
	public partial class CustomDeviceUnitsView : ContentPage
	{
		public CustomDeviceUnitsView ()
		{
			InitializeComponent ();
		}

		protected override bool OnBackButtonPressed()
		{
			var viewModel = (BindingContext as CustomDeviceUnitsViewModel);
			// The flag is set before the base call runs, so it is already true when the default
			// back navigation begins.
			viewModel.CanCustomDeviceUnitsOpened = true;

			return base.OnBackButtonPressed();
		}
	}
}
