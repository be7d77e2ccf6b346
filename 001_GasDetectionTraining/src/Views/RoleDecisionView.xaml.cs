/*
 * Xamarin.Forms page whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class RoleDecisionView : ContentPage
    {
        public RoleDecisionView()
        {
            // Builds the XAML controls before any use.
            InitializeComponent();
        }
    }
}
