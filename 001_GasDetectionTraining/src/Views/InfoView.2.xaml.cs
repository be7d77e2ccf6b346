using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoView : ContentPage
    {
        public InfoView ()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
