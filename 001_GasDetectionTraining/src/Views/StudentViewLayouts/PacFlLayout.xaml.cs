/*
 * Grid layout whose XAML, compiled at build time, is loaded by the constructor.
 */
using GasDetectionTraining.Business.Domain;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views.StudentViewLayouts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PacFlLayout : Grid
    {
        public PacFlLayout()
        {
            // Builds the child elements declared in XAML, so it must run before they are used.
            InitializeComponent();
        }
    }
}
