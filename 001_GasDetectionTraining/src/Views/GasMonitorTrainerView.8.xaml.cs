namespace GasDetectionTraining.Views
{
    public partial class GasMonitorTrainerView : Xamarin.Forms.ContentPage, System.IDisposable
    {
        public GasMonitorTrainerView()
        {
            // Loads the XAML layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
