using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GasMonitorTrainerView : ContentPage, IDisposable
	{
		#region Methods
		/// <summary>
		/// The page's bindings resolve against a BindingContext assigned elsewhere, not here.
		/// </summary>
		public GasMonitorTrainerView ()
		{
			// Builds the XAML-compiled visual tree; nothing else is initialised here.
			this.InitializeComponent ();
		}
		#endregion
	}
}
