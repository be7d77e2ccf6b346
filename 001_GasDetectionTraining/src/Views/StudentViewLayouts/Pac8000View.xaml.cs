/*
 * Code-behind for an AbsoluteLayout whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views.StudentViewLayouts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pac8000View : AbsoluteLayout
    {
        public Pac8000View()
        {
            // Loads the children defined in the XAML.
            InitializeComponent();
        }
    }
}
