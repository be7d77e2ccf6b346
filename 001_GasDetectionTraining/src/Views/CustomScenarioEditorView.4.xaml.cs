using System;
using System.Threading.Tasks;
using GasDetectionTraining.Xfvvm.Localization;
using GasDetectionTraining.Xfvvm.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomScenarioEditorView : ContentPage
    {
        public CustomScenarioEditorView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if(this.BindingContext is CustomScenarioEditorViewModel vm)
            {
                // Reassigned on every appearance so the callback always uses this page's scroll
                // view.
                vm.ScrollToButtonFunc = async() =>
                {
                    // The short delay lets the layout settle before scrolling, so the target
                    // position is measured against the laid-out page.
                    await Task.Delay(100);
                    MainScrollView.ScrollToAsync(0, vm.ScrollTargetPosition, true);
                };
            }
        }
    }
}
