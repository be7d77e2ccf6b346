using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// Row of a gas in the trainer's scenario list: name and unit, the actual value with the phase
    /// progress, and the next value.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GasMonitorTrainerScenarioGasRow : ContentView
    {
        public GasMonitorTrainerScenarioGasRow()
        {
            InitializeComponent();
        }
    }
}
