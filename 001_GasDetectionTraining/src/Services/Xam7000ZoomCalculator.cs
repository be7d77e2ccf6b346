/*
 * Centres a content box inside a virtual device area whose width and height must be set first; the
 * returned Rectangle keeps the content size and only moves its origin.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Services
{
    public class Xam7000ZoomCalculator
    {
        public double VirtuelDeviceBoundsWidth { get; set; }

        public double VirtuelDeviceBoundsHeight { get; set; }

        public Rectangle CreateZoomBounds(double contentWidth, double contentHeight)
        {
            var x = CalculateXPosition(contentWidth, contentHeight);
            var y = CalculateYPosition(contentWidth, contentHeight);
            return new Rectangle(x, y, contentWidth, contentHeight);
        }

        private double CalculateXPosition(double contentWidth, double contentHeight)
        {
            // Half the free space: a bounds width of 400 and a content width of 300 give x = 50,
            // and wider content gives a negative x.
            return VirtuelDeviceBoundsWidth / 2d - contentWidth / 2d;

        }

        private double CalculateYPosition(double contentWidth, double contentHeight)
        {
            return VirtuelDeviceBoundsHeight / 2d - contentHeight / 2d;
        }
    }
}
