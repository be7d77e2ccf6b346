using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GasMonitorTrainerView : ContentPage, IDisposable
    {
        public GasMonitorTrainerView() : base()
        {
            // Builds the page from its XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
