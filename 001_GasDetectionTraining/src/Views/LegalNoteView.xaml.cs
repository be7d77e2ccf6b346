/*
 * A Xamarin.Forms content page whose layout comes entirely from its XAML markup.
 */
namespace GasDetectionTraining.Views
{
    public partial class LegalNoteView : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Without InitializeComponent, the page shows none of its XAML content.
        /// </summary>
        public LegalNoteView() => InitializeComponent();
    }
}
