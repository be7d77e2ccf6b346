/*
 * Page whose hardware back press sets a flag on its view model and runs its PressBack command
 * before the default back handling.
 */
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
	public partial class CustomDeviceClassesView : ContentPage
	{
		public CustomDeviceClassesView()
		{
			InitializeComponent();
		}


		/// <summary>
		/// BindingContext must be a CustomDeviceClassesViewModel, or the direct casts throw.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			((CustomDeviceClassesViewModel) BindingContext).CanCustomDeviceClassesOpened = true;
			((CustomDeviceClassesViewModel) BindingContext).PressBack.Execute(null);

			return base.OnBackButtonPressed();
		}
	}
}
