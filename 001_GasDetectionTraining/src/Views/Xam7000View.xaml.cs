/*
 * Switches a gas monitor device display between a normal layout and a zoomed layout that fills the
 * view. SetViewModel must run first, because the layout and scale code read the view model's
 * bounds. SetScale computes both the normal scale and the zoom scale, and ZoomToggle applies one
 * or the other. ZoomToggle is raised by the view model's DeviceZoomed event. After the first
 * toggle, SetScale stops recomputing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Services;
using GasDetectionTraining.ViewModels;
using GasDetectionTraining.Xfvvm.Behaviors;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Xam7000View
    {
        private AbsoluteLayoutFlags _container_flags_normal;
        /// <summary>
        /// Placement of the device container in the normal layout. Its size matches _contentSize.
        /// </summary>
        private Rectangle _container_bounds_normal = new Rectangle(379, 151, 385, 203);

        private AbsoluteLayoutFlags _container_flags_zoom;
        /// <summary>
        /// Starting zoom bounds. SetScale replaces them with bounds from the zoom calculator.
        /// </summary>
        private Rectangle _container_bounds_zoom = new Rectangle(0, 0, 173, 210);
        private readonly ImageSource _zoomInImage;
        private readonly ImageSource _zoomOutImage;

        /// <summary>
        /// Unscaled size of the device content. It is the basis for both the zoom scale and the
        /// zoom bounds.
        /// </summary>
        private Size _contentSize = new Size(385, 203);
        private GasMonitorStudentViewModel _viewModel;

        private double _zoomScale;
        private double _scale;

        private bool _zoomedIn;
        private bool _isAlarm;
        private bool _isWarning;

        /// <summary>
        /// Set by the first zoom toggle and never cleared. From then on, SetScale returns early, so
        /// the stored scales and zoom bounds stay fixed.
        /// </summary>
        private bool _calculationFrozen;

        public Xam7000View()
        {
            InitializeComponent();

            var command = new Command(() =>
            {
                ZoomToggle();
            });

            new TapGestureRecognizer {Command = command};

            _zoomInImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_in.png");
            _zoomOutImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_out.png");
            
            var ackZoomImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.Xam_7000_normal_btn_ok.png");
            UxAckButtonZoom.Source = ackZoomImage;

            var alarmZoomImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.alarm_gradient.png");
            UxZoomAlarmTop.Source = alarmZoomImage;
            UxZoomAlarmBottom.Source = alarmZoomImage;
        }

        private void ZoomToggle()
        {
            // Freezing first keeps later SetScale calls from overwriting the scale and bounds the
            // toggle relies on.
            _calculationFrozen = true;

            _zoomedIn = !_zoomedIn;

            UxAckButtonNormal.IsVisible = !_zoomedIn;
            UxAckButtonZoom.IsVisible = _zoomedIn;

            if (_zoomedIn)
            {
                SetZoomedInLayout();
            }
            else
            {
                SetDefaultLayout();
            }

            UpdateImages(_zoomedIn);

            // The zoom flag is set before SetZoomImage, so the image refresh sees the new mode.
            _viewModel.IsZoomMode = _zoomedIn;
            _viewModel.SetZoomImage();

        }

        public void OnDisappearing()
        {
            // The behavior may be absent, hence the null-conditional dispose.
            var vbh = this.FindByName<ItemsSourceBehaviorGrid>("BehaviorThree");
            vbh?.Dispose();
        }

        internal void SetViewModel(GasMonitorStudentViewModel viewModel)
        {
            _viewModel = viewModel;

            // Without this subscription, nothing in the view calls ZoomToggle.
            if (viewModel.ShowZoomIcon)
            {
                _viewModel.DeviceZoomed += ZoomToggle;
            }

            // This call reads DeviceLcdBounds, so the view model must already be assigned.
            SetDefaultLayout();
        }

        internal void SetScale(double scale, double width, double height)
        {

            if (_calculationFrozen)
            {
                return;
            }

            _scale = scale;

            uxDeviceLayout.Scale = _scale;

            WidthRequest = width;
            HeightRequest = height;

            const int line_height = 40;

            // 30 and 59 are fixed margins, and a 40-unit line height is reserved on each axis.
            double x_scale = width - 30 - line_height;

            double y_scale = height - 59 - line_height;

            // Takes the smaller ratio so the zoomed content fits both axes. Example: width 800 and
            // height 600 give x_scale 730 and y_scale 501. That yields min(501/385, 730/203) =
            // min(1.301, 3.596) = 1.301.
            double n = System.Math.Min(y_scale / _contentSize.Width, x_scale / _contentSize.Height);

            _zoomScale = n;

            var calc = new Xam7000ZoomCalculator();

            calc.VirtuelDeviceBoundsHeight = _viewModel.DeviceBounds.Height;
            calc.VirtuelDeviceBoundsWidth = _viewModel.DeviceBounds.Width;

            _container_bounds_zoom = calc.CreateZoomBounds(_contentSize.Width, _contentSize.Height);

        }

        private void SetZoomedInLayout()
        {
            UxDefaultImageContainer.IsVisible = false;
            UxZoomAlarmImageContainer.IsVisible = true;

            // With AbsoluteLayoutFlags.All, the rectangle (0, 0, 1, 1) is proportional and
            // stretches the gray background over the whole parent.
            AbsoluteLayout.SetLayoutBounds(UxGrayBackground,
                new Rectangle(0.0, 0.0, 1, 1));

            AbsoluteLayout.SetLayoutFlags(UxGrayBackground,
                    AbsoluteLayoutFlags.All);


            AbsoluteLayout.SetLayoutFlags(UxContainer,
                _container_flags_zoom);

            AbsoluteLayout.SetLayoutBounds(UxContainer,
                _container_bounds_zoom);
        }

        private void SetDefaultLayout()
        {
            UxDefaultImageContainer.IsVisible = true;
            UxZoomAlarmImageContainer.IsVisible = false;

            // With no flags, the LCD bounds from the view model are taken as absolute units.
            AbsoluteLayout.SetLayoutBounds(UxGrayBackground,
                _viewModel.DeviceLcdBounds);

            AbsoluteLayout.SetLayoutFlags(UxGrayBackground,
                AbsoluteLayoutFlags.None);


            AbsoluteLayout.SetLayoutFlags(UxContainer,
                _container_flags_normal);

            AbsoluteLayout.SetLayoutBounds(UxContainer,
                _container_bounds_normal);
        }


        private void UpdateImages(bool zoomedIn)
        {

            // Zooming in applies the zoom scale from SetScale. Otherwise the layout returns to the
            // normal scale stored there.
            if (zoomedIn)
            {
                if (!uxDeviceLayout.Scale.Equals(_zoomScale))
                {
                    uxDeviceLayout.Scale = _zoomScale;
                    return;
                }
            }

            if (!uxDeviceLayout.Scale.Equals(_scale))
            {
                uxDeviceLayout.Scale = _scale;
            }

        }
    }
}
