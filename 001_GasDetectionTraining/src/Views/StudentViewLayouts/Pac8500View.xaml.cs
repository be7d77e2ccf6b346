/*
 * Code-behind for an AbsoluteLayout whose child elements are declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views.StudentViewLayouts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pac8500View : AbsoluteLayout
    {
        
        public Pac8500View()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
