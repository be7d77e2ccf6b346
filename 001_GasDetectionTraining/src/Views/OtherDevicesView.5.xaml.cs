using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;



using GasDetectionTraining.Controls.Board.PhoneBoard;
using GasDetectionTraining.Controls.Board.ImageBoard;
using GasDetectionTraining.Controls.Boxes;
using GasDetectionTraining.Controls.CoinPackBox;
using GasDetectionTraining.Controls.ARViewLayouts;
using GasDetectionTraining.Controls.MessageBoard;
using GasDetectionTraining.Controls.SpeechBalloon;
using GasDetectionTraining.Controls.ModelPopUp;
using GasDetectionTraining.Arcam;
using GasDetectionTraining.DependencyServices;
using GasDetectionTraining.Models;
using GasDetectionTraining.CustomCollection;
using System.Timers;
using GasDetectionTraining.Enums;
using GasDetectionTraining.Models.CanvasExperiment;
using GasDetectionTraining.Controls.Quiz;
using GasDetectionTrainingAPI.Models;

namespace GasDetectionTraining.Views
{
    [XamlFilePath("Views\\StudentViewLayouts\\OtherDevicesView.xaml")]
    public partial class OtherDevicesView : AbsoluteLayout
    {
        /// <summary>
        /// Code-behind for a panel whose visual tree is defined in the paired XAML file named by
        /// XamlFilePath; this class only loads that markup and adds no behavior of its own.
        /// </summary>
        public OtherDevicesView()
        {
            // Builds the child elements declared in the XAML; any named elements are unassigned
            // until this call returns.
            InitializeComponent();

        }

    }
}
