using System;
using GasDetectionTraining.ViewModels;
using GasDetectionTraining.Views.StudentViewLayouts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// Gas Monitor Training Student View
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GasMonitorStudentView : ContentPage
    {
        private GasMonitorStudentViewModel _viewModel;
        private readonly AbsoluteLayout _rootLayout;
        private readonly AbsoluteLayout _deviceLayout;
        private readonly Xam7000View _xam7000View;
        private readonly OtherDevicesView _otherDevicesView;
        private readonly Xam2800And5800View _xam2800And5800View;

        /// <summary>
        /// Gas Monitor Training Student View
        /// </summary>
        public GasMonitorStudentView()
        {
            InitializeComponent();

            // Get reference to root layout
            _rootLayout = uxRootLayout;
            _deviceLayout = uxDeviceLayout;
            _xam7000View = uxXam700View as Xam7000View;
            _otherDevicesView = uxOtherDevicesView as OtherDevicesView;
            _xam2800And5800View = ux2800And5800View as Xam2800And5800View;

            // Hide layout until device size is known
            _deviceLayout.Opacity = 0;
        }

        /// <summary>
        /// Called when binding context has changed
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _viewModel = BindingContext as GasMonitorStudentViewModel;

            // Each child view receives the same view model, which may be null if the context is of
            // another type.
            _xam7000View.SetViewModel(_viewModel);
            _otherDevicesView.SetViewModel(_viewModel);
            _xam2800And5800View.SetViewModel(_viewModel);
        }

        /// <summary>
        /// Called when view appears
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            _deviceLayout.FadeTo(1, 350);
        }

        /// <summary>
        /// Called when page disappears
        /// </summary>
        protected override void OnDisappearing()
        {
            // Child views are notified before the base call.
            _xam7000View.OnDisappearing();
            _otherDevicesView.OnDisappearing();
            _xam2800And5800View.OnDisappearing();

            base.OnDisappearing();
        }

        /// <summary>
        /// Invoked whenever the page is resized
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Calculate target devices size
            var deviceWidth = _deviceLayout.Width / _viewModel.DeviceBounds.Width * _viewModel.DeviceMinimalSize.Width;
            var deviceHeight = _deviceLayout.Height / _viewModel.DeviceBounds.Height * _viewModel.DeviceMinimalSize.Height;
            
            // Get current height of current root layout
            var height2 = _rootLayout.Height - _viewModel.TitleBarBounds.Height;

            // Uses the smaller of the two ratios so the device fits both the width and the height
            // below the title bar, keeping its proportions.
            var scaleWidth = _rootLayout.Width / deviceWidth;
            var scaleHeight = height2 / deviceHeight;

            var scale = Math.Min(scaleWidth, scaleHeight);

            // Scale is applied to the device layout as a whole, so the bound sizes stay unchanged
            // and children scale with it. The Xam7000 view sits outside this layout, so it is
            // scaled on its own.
            _deviceLayout.Scale = scale;
            _xam7000View.SetScale(scale, _rootLayout.Width, height2);
        }

        /// <summary>
        /// Called when device back button is pressed
        /// </summary>
        /// <returns>True if processed</returns>
        protected override bool OnBackButtonPressed()
        {
            var viewModel = BindingContext as GasMonitorStudentViewModel;
            // Ends the session before the default back handling runs.
            viewModel.FinishTraining.Execute(null);
            return base.OnBackButtonPressed();
        }
    }
}
