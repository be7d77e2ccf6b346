using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// Row of the device alarm in the scenario editor: the alarm of the first and of the second
    /// phase shown.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomScenarioEditorAlarmRow : ContentView
    {
        public CustomScenarioEditorAlarmRow()
        {
            InitializeComponent();
        }
    }
}
