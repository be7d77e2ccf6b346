using System;
using GasDetectionTraining.Controls;
using GasDetectionTraining.Models;
using GasDetectionTraining.Pages;
using GasDetectionTraining.ViewModels.PageViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// View class corresponding to the actual Gas Monitor image using a grid of buttons
    /// </summary>
    public partial class GasMonitorTrainerView : ContentPage, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Detaches tap handlers so the overlay buttons stop calling back into this page once it is
        /// closed; calling it again is harmless because unsubscribing twice does nothing.
        /// </summary>
        public void Dispose()
        {
            // Only OverlayButton children were subscribed; other overlay children are skipped.
            foreach (var child in MonitorImageOverlays.Children)
                if (child is OverlayButton iOverlay)
                    iOverlay.ButtonTapped -= OnOverlayButtonTapped;
        }
        #endregion
    }
}
