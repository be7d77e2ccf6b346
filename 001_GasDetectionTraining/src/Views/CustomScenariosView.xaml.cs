/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomScenariosView : ContentPage
    {
        public CustomScenariosView()
        {
            // Builds the XAML controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
