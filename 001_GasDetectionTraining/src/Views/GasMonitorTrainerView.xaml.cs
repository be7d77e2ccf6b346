/*
 * Code-behind for a gas monitor training page: nested builder classes, each given the page as its
 * parent, build the list row templates, and teardown releases two named items-source behaviors
 * before detaching the binding context and content.
 */
using System;
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GasMonitorTrainerView : ContentPage, IDisposable
    {
        public GasMonitorTrainerView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // Behavior disposal is marshalled to the main thread, and each behavior is found by
            // the name it was given in the XAML.
            Device.BeginInvokeOnMainThread(() =>{
                this.FindByName<Xfvvm.Behaviors.ItemsSourceBehavior>("BehaviorOne").Dispose();
                this.FindByName<Xfvvm.Behaviors.ItemsSourceBehavior>("BehaviorTwo").Dispose();
            });

            BindingContext = null;
            Content = null;
        }


        // The row templates of the live and the scenario list; the nested builders look their
        // resources up in this page.
        private object LoadLiveGasTemplate() => new LiveGasRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private object LoadLiveAlarmTemplate() => LoadAlarmDataTemplate();

        private object LoadScenarioGasTemplate() => new GasMonitorTrainerScenarioGasRow();

        private object LoadScenarioAlarmTemplate() => new ScenarioAlarmRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private sealed partial class LiveGasRowTemplate
        {
            internal object[] parentValues;
        }

        private sealed partial class ScenarioAlarmRowTemplate
        {
            internal object[] parentValues;
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = BindingContext as GasMonitorTrainerViewModel;
            // The view model's FinishTraining command runs first, and then the base handler
            // decides whether back navigation goes ahead.
            viewModel.FinishTraining.Execute(null);
            return base.OnBackButtonPressed();
        }
    }
}
