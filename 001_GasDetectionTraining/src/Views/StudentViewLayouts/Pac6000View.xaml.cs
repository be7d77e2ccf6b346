/*
 * Code-behind for an absolute layout whose content is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views.StudentViewLayouts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pac6000View : AbsoluteLayout
    {
        public Pac6000View()
        {
            // Builds the child views from that XAML; without this call the layout would stay
            // empty.
            InitializeComponent();
        }
    }
}
