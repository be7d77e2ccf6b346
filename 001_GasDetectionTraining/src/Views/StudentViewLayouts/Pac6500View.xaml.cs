/*
 * Code-behind for an AbsoluteLayout view whose constructor just loads its XAML markup.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Views.StudentViewLayouts
{
    public partial class Pac6500View : AbsoluteLayout
    {
        public Pac6500View()
        {
            InitializeComponent();
        }
    }
}
