using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    /// <inheritdoc cref="ContentPage" />
    /// <summary>
    /// The WaitForTrainerView page.
    /// </summary>
    /// <seealso cref="T:Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitForTrainerView : ContentPage
    {
        /// <inheritdoc />
        /// <summary>Initializes a new instance of the <see cref="T:GasDetectionTraining.Views.WaitForTrainerView" /> class.</summary>
        public WaitForTrainerView()
        {
            // Builds the page from compiled XAML; this constructor sets no BindingContext, which
            // the Trainings bindings need before they show anything.
            this.InitializeComponent();
        }
    }
}
