/*
 * Code-behind for a tabbed page whose content is declared in XAML.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public partial class MasterView : TabbedPage
    {
        public MasterView()
        {
            InitializeComponent();
        }
    }
}
