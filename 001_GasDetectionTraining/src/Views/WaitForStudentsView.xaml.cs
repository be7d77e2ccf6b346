/*
 * Content page that, once its binding context becomes a WaitForStudentsViewModel whose training
 * has not started, adds a primary toolbar button that runs the model's AbortTraining command.
 */
using GasDetectionTraining.ViewModels;
using GasDetectionTraining.Resources.Translations;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitForStudentsView : ContentPage
    {
        public WaitForStudentsView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The as-cast gives null for any other context type, so no button is added then.
            var viewModel = BindingContext as WaitForStudentsViewModel;
            if (viewModel != null && !viewModel.IsTrainingStarted)
            {
                // The button shows the localized finish text, not an abort label.
                var abortButton = new ToolbarItem
                {
                    Priority = 0,
                    Order = ToolbarItemOrder.Primary,
                    Text = Translation.GasMonitorTraining_Toolbar_Finish,
                    Command = viewModel.AbortTraining
                };
                ToolbarItems.Add(abortButton);
            }
        }
    }
}
