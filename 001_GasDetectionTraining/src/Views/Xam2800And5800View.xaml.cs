/*
 * A Xamarin.Forms absolute layout whose XAML is compiled at build time. The constructor builds the
 * element tree from that XAML, SetViewModel stores a student gas-monitor view model in a field,
 * and OnDisappearing disposes two behaviors that the XAML declares by name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.ViewModels;
using GasDetectionTraining.Xfvvm.Behaviors;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Xam2800And5800View : AbsoluteLayout
    {

        private GasMonitorStudentViewModel _viewModel;
        public bool IsAndroid;
        public bool IsIos;
        private const string IMAGE_RESOURCE_ALARM_GRADIENT = @"GasDetectionTraining.Resources.Images.Misc.alarm_gradient.png";
        private const string IMAGE_RESOURCE_WARNING_GRADIENT = @"GasDetectionTraining.Resources.Images.Misc.warning_gradient.png";

        public Xam2800And5800View()
        {
            // This creates the named XAML elements, so it must run before FindByName can find
            // them.
            InitializeComponent();

            var alarmGradient = ImageSource.FromResource(IMAGE_RESOURCE_ALARM_GRADIENT);
            var warningGradient = ImageSource.FromResource(IMAGE_RESOURCE_WARNING_GRADIENT);
        }

        public void OnDisappearing()
        {
            // The behaviors are looked up by their XAML names. If a name is missing, FindByName
            // yields null and the ?. skips Dispose instead of throwing.
            this.FindByName<ItemsSourceBehaviorGrid>("BehaviorOne")?.Dispose();
            this.FindByName<ItemsSourceBehavior>("BehaviorTwo")?.Dispose();
        }

        internal void SetViewModel(GasMonitorStudentViewModel viewModel)
        {
            _viewModel = viewModel;
        }
    }
}
