/*
 * Shows a gas monitor's devices and switches one device container between a normal layout and a
 * zoomed-in close-up. SetViewModel stores the view model and, only when ShowZoomIcon is true,
 * wires ZoomToggle to its DeviceZoomed event. Each event flips the view between the two layouts
 * and reports the new mode back to the view model. SetViewModel must run before any zoom event,
 * because ZoomToggle reads the stored view model. OnDisappearing disposes two of the list
 * behaviors, which are looked up by name.
 */
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;
using GasDetectionTraining.Xfvvm.Behaviors;

namespace GasDetectionTraining.Views
{
    public partial class OtherDevicesView : AbsoluteLayout
    {
        private AbsoluteLayoutFlags _container_flags_normal;
        private AbsoluteLayoutFlags _container_flags_zoom;
        
        /// <summary>
        /// Fixed bounds for the X-am 3500/8000 container while zoomed; leaving zoom restores the
        /// view model's DeviceBounds instead.
        /// </summary>
        private Rectangle _container_bounds_zoom = new Rectangle(0, 0, 173, 210);
        
        private GasMonitorStudentViewModel _viewModel;
        private bool _zoomedIn;
        /// <summary>
        /// Scale applied to the whole view while zoomed; _scale is the scale it returns to.
        /// </summary>
        private double _zoomScale = 3.5;
        private double _scale = 1;

        // The named elements that InitializeComponent builds.
        private ItemsSourceBehaviorGrid BehaviorOne;
        private ItemsSourceBehavior BehaviorTwo;
        private ItemsSourceBehaviorGrid BehaviorThree;
        private AbsoluteLayout UxXam3500and8000;
        private BoxView UxGrayBackground;
        private Grid UxContainerXam3500and8000;
        private Image UxContainerXam3500and8000Battery;
        private AbsoluteLayout DeviceImages;
        private AbsoluteLayout UxWarningImageContainer;
        private AbsoluteLayout UxZoomAlarmImageContainer;
        private Image UxZoomAlarm;
        private AbsoluteLayout UxWarningSignalImageContainer;
        private Image UxWarning;
        
        public OtherDevicesView()
        {
            InitializeComponent();
            
            // Runs after InitializeComponent, because the two image elements only exist once it
            // has built them.
            UxZoomAlarm.Source = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.alarm_gradient.png");
            UxWarning.Source = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.warning_gradient.png");
        }

        private void ZoomToggle()
        {
            // Each call flips the state, so two DeviceZoomed events bring the view back to the
            // normal layout.
            _zoomedIn = !_zoomedIn;
            if (_zoomedIn)
            {
                DeviceImages.IsVisible = false;
                UxZoomAlarmImageContainer.IsVisible = true;
                UxGrayBackground.IsVisible = true;
                AbsoluteLayout.SetLayoutFlags(UxXam3500and8000, _container_flags_zoom);
                AbsoluteLayout.SetLayoutBounds(UxXam3500and8000, _container_bounds_zoom);

                Scale = _zoomScale;
                // Shifts the enlarged view up 570 units; leaving zoom resets it to 0.
                TranslationY = -570;
            }
            else
            {
                DeviceImages.IsVisible = true;
                UxZoomAlarmImageContainer.IsVisible = false;
                UxGrayBackground.IsVisible = false;
                AbsoluteLayout.SetLayoutFlags(UxXam3500and8000, _container_flags_normal);
                AbsoluteLayout.SetLayoutBounds(UxXam3500and8000, _viewModel.DeviceBounds);

                Scale = _scale;
                TranslationY = 0;
            }
            
            // IsZoomMode is set before SetZoomImage runs, so anything that call reads from
            // IsZoomMode gets the new value.
            _viewModel.IsZoomMode = _zoomedIn;
            _viewModel.SetZoomImage();
        }

        public void OnDisappearing()
        {
            this.FindByName<ItemsSourceBehaviorGrid>("BehaviorOne")?.Dispose();
            this.FindByName<ItemsSourceBehavior>("BehaviorTwo")?.Dispose();
        }

        // The row templates of the Pac, X-am and X-am 3500/8000 gas lists.
        private object CreateGasTemplate() => CreateGasValueTemplate().CreateContent();

        private object CreateXamGasTemplate() => CreateGasReadingTemplate().CreateContent();

        private object CreateXam3500and8000GasTemplate() => new GasRowTemplate().LoadDataTemplate();

        internal void SetViewModel(GasMonitorStudentViewModel viewModel)
        {
            _viewModel = viewModel;

            if (viewModel.ShowZoomIcon)
            {
                // Without this subscription the view never zooms.
                _viewModel.DeviceZoomed += ZoomToggle;
            }
        }
    }
}
