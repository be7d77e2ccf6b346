/*
 * Backs the student screen of a gas monitor trainer: it turns a DeviceConfiguration into device
 * images, layout rectangles, sound paths and one GasItem row per configured gas, then takes live
 * updates through UpdateGasValue and UpdateMonitorAlarm. UpdateDeviceConfiguration must run first,
 * since it creates the Gases list that both update methods read. Each gas value change recomputes
 * the highest sensor alarm, which decides whether the shared acknowledge command may run and
 * whether an earlier acknowledgement still holds. Alarming rows blink in step because every
 * GasItem awaits the same one-second task from WaitForNextUiUpdate. AlarmHandler and
 * PacFlLabelHandler report image states and label text through events that the constructor wires
 * to the visibility and text properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GasDetectionTraining.Business;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class GasMonitorStudentViewModel : ViewModelBase
    {
        /// <summary>
        /// Both events start with an empty handler, so FinishTraining and ZoomDevice can invoke
        /// them with no null check even when no page has subscribed.
        /// </summary>
        public event Action TrainingFinished = () => { };

        public event Action DeviceZoomed = () => { };

        private bool _isAlarmAcknowledgeable;
        private bool _isZoomMode;
        private bool _showZoomIcon;
        /// <summary>
        /// Starts at the same color that SetUxBackgroundColor picks outside warning mode, so the
        /// screen looks the same before and after the first recalculation.
        /// </summary>
        private Color _uxBackgroundColor = Color.FromHex("#BFC8C5");

        /// <summary>
        /// True at start so the normal device image shows before AlarmHandler reports any
        /// ImageState.
        /// </summary>
        private bool _isNormalImageVisible = true;

        private ImageSource _zoomImageSource;

        /// <summary>
        /// Both handlers are created once in the constructor with this view model and are not
        /// replaced when the device configuration changes.
        /// </summary>
        private AlarmHandler _alarmHandler;
        private PacFlLabelHandler _pacLabelHandler;
        /// <summary>
        /// Set from the configuration at the start of ConfigureDeviceImage; it raises no change
        /// notification of its own.
        /// </summary>
        public GasMonitorType GasMonitorType { get; private set; }
        /// <summary>
        /// Set only in the constructor, and only for Android and iOS.
        /// </summary>
        public Rectangle TitleBarBounds { get; private set; }
        public Thickness RootLayoutPadding { get; private set; }

        public Rectangle DeviceBounds { get; private set; }

        public Size DeviceMinimalSize { get; private set; }

        public Rectangle CloseButtonBounds { get; private set; }

        public Rectangle ZoomButtonBounds { get; private set; }

        public Rectangle DeviceLcdBounds { get; private set; }

        public Rectangle DeviceWarningBounds { get; private set; }

        public Rectangle DeviceErrorBounds { get; private set; }

        public Rectangle DeviceBatteryBounds { get; private set; }

        public Rectangle AcknowledgeAlarmBounds { get; private set; }

        /// <summary>
        /// Fixed rectangle for the PacFl label area, built anew on each read; unlike the other
        /// bounds it does not depend on the device configuration.
        /// </summary>
        public Rectangle PacFlLayoutBounds => new Rectangle(154, 384, 322, 189);

        public ImageSource NormalImage { get; private set; }

        public ImageSource AliveImage { get; private set; }

        public ImageSource WarningImage { get; private set; }

        public ImageSource AlarmImage { get; private set; }

        /// <summary>
        /// Loaded only for Xam3500 and Xam8000.
        /// </summary>
        public ImageSource AcknowledgeImageXam3500_8000 { get; private set; }

        /// <summary>
        /// Holds either ZoomInImageSource or ZoomOutImageSource; ConfigureDeviceImage sets it to
        /// the zoom-in image for the zoomable types and SetZoomImage switches it according to
        /// IsZoomMode.
        /// </summary>
        public ImageSource ZoomImageSource
        {
            get { return _zoomImageSource; }
            set { this.SetValue(ref _zoomImageSource, value, nameof(ZoomImageSource)); }
        }

        public ImageSource ZoomInImageSource { get; private set; }

        public ImageSource ZoomOutImageSource { get; private set; }

        /// <summary>
        /// Sound file paths chosen per base type in ConfigureDeviceImage; these are plain
        /// properties without change notification.
        /// </summary>
        public string AlarmSound1 { get; private set; }
        public string AlarmSound2 { get; private set; }

        public string BatteryAlarmSound { get; private set; }
        public string DeviceAlarmSound { get; private set; }

        /// <summary>
        /// Set by the acknowledge command and cleared by UpdateDeviceConfiguration, by a change of
        /// MaxSensorAlarm in UpdateGasValue, by a change of MonitorAlarm, and whenever
        /// UpdateMaxSensorAlarm finds the alarm not acknowledgeable. It raises no change
        /// notification.
        /// </summary>
        public bool AlarmAcknowledged { get; private set; }

        /// <summary>
        /// Serves as the CanExecute of the acknowledge command; UpdateMaxSensorAlarm recomputes it
        /// and then calls ChangeCanExecute so bound buttons query it again.
        /// </summary>
        public bool IsAlarmAcknowledgeable
        {
            get { return _isAlarmAcknowledgeable; }
            set { this.SetValue(ref _isAlarmAcknowledgeable, value, nameof(IsAlarmAcknowledgeable)); }
        }

        /// <summary>
        /// Every set, even with an unchanged value, recomputes UxBackgroundColor, because warning
        /// mode needs both zoom mode and a display alarm.
        /// </summary>
        public bool IsZoomMode
        {
            get { return _isZoomMode; }
            set
            {
                this.SetValue(ref _isZoomMode, value, nameof(IsZoomMode));
                SetUxBackgroundColor();
            }
        }

        public bool ShowZoomIcon
        {
            get { return _showZoomIcon; }
            set { this.SetValue(ref _showZoomIcon, value, nameof(ShowZoomIcon)); }
        }

        /// <summary>
        /// AcknowledgeAlarm and AcknowledgeAlarmXam3500_8000 hold the same Command instance, so one
        /// ChangeCanExecute call refreshes buttons bound to either.
        /// </summary>
        public Command AcknowledgeAlarm { get; }

        public Command AcknowledgeAlarmXam3500_8000 { get; }

        public ICommand FinishTraining { get; }

        public ICommand ZoomDevice { get; }

        public GasMonitorStudentViewModel() : base(null)
        {
            // The command only sets AlarmAcknowledged; its CanExecute reads IsAlarmAcknowledgeable
            // each time the command is queried.
            var acknowledgeAlarm = new Command(() => { AlarmAcknowledged = true; }, () => IsAlarmAcknowledgeable);
            AcknowledgeAlarm = acknowledgeAlarm;
            AcknowledgeAlarmXam3500_8000 = acknowledgeAlarm;
            FinishTraining = new Command(() => TrainingFinished());
            ZoomDevice = new Command(() => DeviceZoomed());

            // Only Android and iOS get explicit values; on any other platform TitleBarBounds and
            // RootLayoutPadding keep their default struct values. On iOS the 20-unit top padding
            // matches the 20-unit-high title bar placed at y -20.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    TitleBarBounds = new Rectangle(0, -20, 1, 0);
                    RootLayoutPadding = new Thickness();
                    break;
                case Device.iOS:
                    TitleBarBounds = new Rectangle(0, -20, 1, 20);
                    RootLayoutPadding = new Thickness(0, 20, 0, 0);
                    break;
            }

            // AlarmHandler drives the four image visibility flags through ImageStateChanged;
            // PacFlLabelHandler feeds TopLeftLabelText, the A1/A2 alarm text, PacFlValue and
            // PacFlUnit.
            _alarmHandler = new AlarmHandler(this);
            _alarmHandler.ImageStateChanged += OnImageStateChanged;
            _pacLabelHandler = new PacFlLabelHandler(this);
            _pacLabelHandler.TextChanged += OnTopLeftLabelTextChanged;
            _pacLabelHandler.AlarmChanged += OnAlarmTextChanged;
            _pacLabelHandler.ValueChanged += OnPacFlValueChanged;
            _pacLabelHandler.UnitChanged += OnPacFlUnitChanged;
        }

        private void OnPacFlUnitChanged(Unit unit)
        {
            PacFlUnit = unit;
        }

        private void OnPacFlValueChanged(string pacValue)
        {
            PacFlValue = pacValue;
        }

        /// <summary>
        /// Only None, A1 and A2 are handled; any other SensorAlarm leaves both properties
        /// unchanged. For None the previous AlarmText stays and is only hidden.
        /// </summary>
        private void OnAlarmTextChanged(SensorAlarm alarm)
        {
            switch (alarm)
            {
                case SensorAlarm.None:
                    IsAlarmTextVisible = false;
                    break;
                case SensorAlarm.A1:
                    IsAlarmTextVisible = true;
                    AlarmText = "A1";
                    break;
                case SensorAlarm.A2:
                    IsAlarmTextVisible = true;
                    AlarmText = "A2";
                    break;
            }
        }

        private void OnTopLeftLabelTextChanged(string newText)
        {
            // The incoming text passes through ReplaceSmallNumbers before it is stored and
            // announced.
            TopLeftLabelText = newText.ReplaceSmallNumbers();
        }

        /// <summary>
        /// Each known state makes exactly one of the four image flags true and the rest false, so
        /// only one device image is visible at a time. An ImageState not listed throws
        /// NotSupportedException instead of leaving the flags mixed.
        /// </summary>
        private void OnImageStateChanged(ImageState imageState)
        {
            switch (imageState)
            {
                case ImageState.Alarm:
                    IsNormalImageVisible = false;
                    IsAlarmImageVisible = true;
                    IsAliveImageVisible = false;
                    IsWarningImageVisible = false;
                    break;
                case ImageState.Alive:
                    IsNormalImageVisible = false;
                    IsAlarmImageVisible = false;
                    IsAliveImageVisible = true;
                    IsWarningImageVisible = false;
                    break;
                case ImageState.Normal:
                    IsNormalImageVisible = true;
                    IsAlarmImageVisible = false;
                    IsAliveImageVisible = false;
                    IsWarningImageVisible = false;
                    break;
                case ImageState.Warning:
                    IsNormalImageVisible = false;
                    IsAlarmImageVisible = false;
                    IsAliveImageVisible = false;
                    IsWarningImageVisible = true;
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Starts a new training device: Title comes from the localized type name and any earlier
        /// acknowledgement is dropped. Images and layout are configured before the gases, and
        /// ConfigureGases then recomputes MaxSensorAlarm for the new rows.
        /// </summary>
        public void UpdateDeviceConfiguration(DeviceConfiguration deviceConfiguration)
        {
            Title = deviceConfiguration.Type.LocalizedString();
            AlarmAcknowledged = false;
            // The old rows stop blinking. A new collection replaces the old one and bindings are
            // told of it. ConfigureGases clears the list again, which has no further effect here.
            Gases?.Apply(gas => gas.Alarm = SensorAlarm.None);
            Gases = new System.Collections.ObjectModel.ObservableCollection<GasItem>();
            OnPropertyChanged(nameof(Gases));
            ConfigureDeviceImage(deviceConfiguration);
            ConfigureGases(deviceConfiguration);
        }

        /// <summary>
        /// Gases that are not in the current configuration are ignored. Gases must already exist,
        /// so UpdateDeviceConfiguration has to run before this.
        /// </summary>
        public void UpdateGasValue(Gas gas, decimal value, SensorAlarm sensorAlarm)
        {
            var item = Gases.FirstOrDefault(x => x.Gas == gas);
            if (item == null)
            {
                return;
            }

            // Setting Alarm on the item starts or stops its blinking through
            // GasItem.CheckBlinkUpdate before the overall maximum is recomputed.
            item.Value = value;
            item.Alarm = sensorAlarm;
            var oldMaxAlarm = MaxSensorAlarm;
            UpdateMaxSensorAlarm();
            // An acknowledgement survives only while the highest alarm level stays the same.
            // Example: acknowledged at A1, a second gas reaches A2, MaxSensorAlarm moves from A1
            // to A2 and AlarmAcknowledged becomes false; a value change at the same level keeps it
            // true, unless UpdateMaxSensorAlarm has just cleared it for being unacknowledgeable.
            AlarmAcknowledged &= oldMaxAlarm == MaxSensorAlarm;
        }

        /// <summary>
        /// The first switch picks image resources and the base type from the concrete monitor type;
        /// the second switch uses only that base type to place the buttons, the LCD and its icons
        /// and to choose sound files. Images a case does not assign keep whatever an earlier
        /// configuration loaded.
        /// </summary>
        private void ConfigureDeviceImage(DeviceConfiguration deviceConfiguration)
        {
            GasMonitorType = deviceConfiguration.Type;
            // A type without a case leaves GasDeviceType and the images unchanged, and the second
            // switch then works on the previous base type.
            switch (GasMonitorType)
            {
                case GasMonitorType.Xam2500:
                    // Assigning GasDeviceType also recalculates IsBattery100PercentIconVisible
                    // through its setter.
                    GasDeviceType = DeviceBaseType.Xam;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_2500_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_2500_alarm.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Xam2800:
                    GasDeviceType = DeviceBaseType.Xam2800And5800;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_2800_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_2800_alarm.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Xam5000:
                    GasDeviceType = DeviceBaseType.Xam;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_5000_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_5000_alarm.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Xam5600:
                    GasDeviceType = DeviceBaseType.Xam;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_5600_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_5600_alarm.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Xam5800:
                    GasDeviceType = DeviceBaseType.Xam2800And5800;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_5800_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_5800_alarm.png", typeof(App).Assembly);
                    break;
                // Xam7000, Xam3500 and Xam8000 are the types that load zoom icons and start with
                // the zoom-in image.
                case GasMonitorType.Xam7000:
                    GasDeviceType = DeviceBaseType.Xam7000;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_7000_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_7000_alarm.png", typeof(App).Assembly);
                    ZoomInImageSource = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_in.png", typeof(App).Assembly);
                    ZoomOutImageSource = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_out.png", typeof(App).Assembly);
                    ZoomImageSource = ZoomInImageSource;
                    break;
                case GasMonitorType.Pac5500:
                    GasDeviceType = DeviceBaseType.Pac;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_5500_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_5500_alarm.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Pac6000:
                    GasDeviceType = DeviceBaseType.PacFl;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_6000_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_6000_alarm.png", typeof(App).Assembly);
                    AliveImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_6000_alive.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Pac6500:
                    GasDeviceType = DeviceBaseType.PacFl;
                    // Pac6500 reuses the pac_8000_black resources rather than files of its own.
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_8000_black_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_8000_black_alarm.png", typeof(App).Assembly);
                    AliveImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_8000_black_alive.png", typeof(App).Assembly);
                    break;
                // Pac8000 and Pac8500 share images; SetDeviceTypeVisibility still tells them
                // apart.
                case GasMonitorType.Pac8000:
                case GasMonitorType.Pac8500:
                    GasDeviceType = DeviceBaseType.PacFl;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_8000_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_8000_alarm.png", typeof(App).Assembly);
                    AliveImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_8000_alive.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Pac7000:
                    GasDeviceType = DeviceBaseType.Pac;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_7000_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.pac_7000_alarm.png", typeof(App).Assembly);
                    break;
                case GasMonitorType.Xam3500:
                    GasDeviceType = DeviceBaseType.Xam8000and3500;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_3500_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_3500_alarm.png", typeof(App).Assembly);
                    AliveImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_3500_alive.png", typeof(App).Assembly);
                    WarningImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_3500_warning.png", typeof(App).Assembly);
                    AcknowledgeImageXam3500_8000 = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.Xam3500_8000_btn_ok.png", typeof(App).Assembly);
                    ZoomInImageSource = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_in.png", typeof(App).Assembly);
                    ZoomOutImageSource = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_out.png", typeof(App).Assembly);
                    ZoomImageSource = ZoomInImageSource;
                    break;
                case GasMonitorType.Xam8000:
                    GasDeviceType = DeviceBaseType.Xam8000and3500;
                    NormalImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_8000_normal.png", typeof(App).Assembly);
                    AlarmImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_8000_alarm.png", typeof(App).Assembly);
                    AliveImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_8000_alive.png", typeof(App).Assembly);
                    WarningImage = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Devices.xam_8000_warning.png", typeof(App).Assembly);
                    AcknowledgeImageXam3500_8000 = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.Xam3500_8000_btn_ok.png", typeof(App).Assembly);
                    ZoomInImageSource = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_in.png", typeof(App).Assembly);
                    ZoomOutImageSource = ImageSource.FromResource("GasDetectionTraining.Resources.Images.Misc.zoom_out.png", typeof(App).Assembly);
                    ZoomImageSource = ZoomInImageSource;
                    break;
            }
            // CloseButtonBounds and ZoomButtonBounds use fractional x and y with a fixed 30 by 30
            // size, while the LCD and icon bounds use whole-number positions and sizes.
            switch (GasDeviceType)
            {
                // Identical to the Xam case except for DeviceBatteryBounds, whose y is 550 here
                // instead of 823.
                case DeviceBaseType.Xam2800And5800:
                    DeviceRotation = 0;
                    CloseButtonBounds = new Rectangle(.96, .02, 30, 30);
                    DeviceBounds = new Rectangle(.5, .5, 640, 1116);
                    DeviceMinimalSize = new Size(504, 1116);
                    DeviceLcdBounds = new Rectangle(198, 542, 251, 357);
                    DeviceWarningBounds = new Rectangle(397, 606, 39, 44);
                    DeviceErrorBounds = new Rectangle(397, 561, 39, 44);
                    DeviceBatteryBounds = new Rectangle(397, 550, 39, 44);
                    AcknowledgeAlarmBounds = new Rectangle(372, 907, 75, 75);

                    AlarmSound1 = "Sounds/xam_a1.wav";
                    AlarmSound2 = "Sounds/xam_a2.wav";
                    BatteryAlarmSound = "Sounds/xam_battery_alarm.wav";
                    DeviceAlarmSound = "Sounds/xam_device_alarm.wav";

                    ShowZoomIcon = false;
                    break;

                case DeviceBaseType.Xam:
                    DeviceRotation = 0;
                    CloseButtonBounds = new Rectangle(.96, .02, 30, 30);
                    DeviceBounds = new Rectangle(.5, .5, 640, 1116);
                    DeviceMinimalSize = new Size(504, 1116);
                    DeviceLcdBounds = new Rectangle(198, 542, 251, 357);
                    DeviceWarningBounds = new Rectangle(397, 606, 39, 44);
                    DeviceErrorBounds = new Rectangle(397, 561, 39, 44);
                    DeviceBatteryBounds = new Rectangle(397, 823, 39, 44);
                    AcknowledgeAlarmBounds = new Rectangle(372, 907, 75, 75);

                    AlarmSound1 = "Sounds/xam_a1.wav";
                    AlarmSound2 = "Sounds/xam_a2.wav";
                    BatteryAlarmSound = "Sounds/xam_battery_alarm.wav";
                    DeviceAlarmSound = "Sounds/xam_device_alarm.wav";

                    ShowZoomIcon = false;
                    break;

                // Pac and PacFl share one layout: a shorter device (1028 high, 824 minimum) with a
                // wider LCD of 340 by 196.
                case DeviceBaseType.Pac:
                case DeviceBaseType.PacFl:
                    DeviceRotation = 0;
                    CloseButtonBounds = new Rectangle(.96, .02, 30, 30);
                    DeviceBounds = new Rectangle(.5, .5, 640, 1028);
                    DeviceMinimalSize = new Size(640, 824);
                    DeviceLcdBounds = new Rectangle(155, 360, 340, 196);
                    DeviceWarningBounds = new Rectangle(429, 435, 39, 44);
                    DeviceErrorBounds = new Rectangle(429, 393, 39, 44);
                    DeviceBatteryBounds = new Rectangle(429, 477, 39, 44);
                    AcknowledgeAlarmBounds = new Rectangle(360, 575, 100, 100);

                    AlarmSound1 = "Sounds/pac_a1.wav";
                    AlarmSound2 = "Sounds/pac_a2.wav";
                    BatteryAlarmSound = "Sounds/pac_battery_alarm.wav";
                    DeviceAlarmSound = "Sounds/pac_device_alarm.wav";

                    // The single displayed gas name and color come from the first configured gas,
                    // so a Pac configuration needs at least one gas, since .Gas is read from the
                    // FirstOrDefault result.
                    GasName = deviceConfiguration.Gases.FirstOrDefault().Gas.LocalizedString();
                    GasColor = deviceConfiguration.Gases.FirstOrDefault().Gas.GasColor();
                    ShowZoomIcon = false;
                    break;

                // Unlike the earlier cases, the close button takes y .98 instead of .02 and a zoom
                // button gets bounds at y 0.025; zoom mode is reset so a new device starts
                // unzoomed.
                case DeviceBaseType.Xam8000and3500:
                    DeviceRotation = 0;
                    CloseButtonBounds = new Rectangle(.96, .98, 30, 30);
                    ZoomButtonBounds = new Rectangle(.96, 0.025, 30, 30);
                    DeviceBounds = new Rectangle(.5, .5, 640, 1116);
                    DeviceMinimalSize = new Size(504, 1116);
                    DeviceLcdBounds = new Rectangle(198, 542, 251, 357);
                    DeviceWarningBounds = new Rectangle(397, 606, 39, 44);
                    DeviceErrorBounds = new Rectangle(397, 561, 39, 44);
                    DeviceBatteryBounds = new Rectangle(397, 823, 39, 44);
                    AcknowledgeAlarmBounds = new Rectangle(372, 907, 75, 75);

                    AlarmSound1 = "Sounds/xam_8000_a1.wav";
                    AlarmSound2 = "Sounds/xam_8000_a2.wav";
                    BatteryAlarmSound = "Sounds/xam_battery_alarm.wav";
                    // The device alarm reuses the A2 sound file of this base type.
                    DeviceAlarmSound = "Sounds/xam_8000_a2.wav";

                    IsZoomMode = false;
                    ShowZoomIcon = true;
                    break;

                // The device is shown rotated by 90 degrees, so DeviceBounds is 1116 wide and 580
                // high while DeviceMinimalSize keeps 580 by 1116. Warning, error and battery icons
                // share the x of DEVICE_ICON_X_XAM7000 and sit 66 apart vertically at 178, 244 and
                // 310.
                case DeviceBaseType.Xam7000:
                    DeviceRotation = 90;
                    CloseButtonBounds = new Rectangle(.96, .98, 30, 30);
                    ZoomButtonBounds = new Rectangle(.96, 0.025, 30, 30);
                    DeviceBounds = new Rectangle(.5, .5, 1116, 580);
                    DeviceMinimalSize = new Size(580, 1116);
                    DeviceLcdBounds = new Rectangle(343, 147, 437, 232);
                    DeviceWarningBounds = new Rectangle(DEVICE_ICON_X_XAM7000, 178, 39, 44);
                    DeviceErrorBounds = new Rectangle(DEVICE_ICON_X_XAM7000, 244, 39, 44);
                    DeviceBatteryBounds = new Rectangle(DEVICE_ICON_X_XAM7000, 310, 39, 44);
                    AcknowledgeAlarmBounds = new Rectangle(779, 186, 89, 159);

                    AlarmSound1 = "Sounds/xam_7000_a1.wav";
                    AlarmSound2 = "Sounds/xam_7000_a2.wav";
                    BatteryAlarmSound = "Sounds/xam_7000_battery_alarm.wav";
                    DeviceAlarmSound = "Sounds/xam_7000_device_alarm.wav";

                    IsZoomMode = false;
                    ShowZoomIcon = true;
                    break;
            }

            // Properties with plain private setters raise nothing themselves, so their
            // notifications are sent here after both switches have finished, and bindings then
            // read a complete set of bounds and images.
            SetDeviceTypeVisibility(GasMonitorType);
            OnPropertyChanged(nameof(ShowZoomIcon));
            OnPropertyChanged(nameof(NormalImage));
            OnPropertyChanged(nameof(AlarmImage));
            OnPropertyChanged(nameof(AliveImage));
            OnPropertyChanged(nameof(AcknowledgeImageXam3500_8000));
            OnPropertyChanged(nameof(ZoomButtonBounds));
            OnPropertyChanged(nameof(DeviceMinimalSize));
            OnPropertyChanged(nameof(WarningImage));
            OnPropertyChanged(nameof(DeviceBounds));
            OnPropertyChanged(nameof(DeviceLcdBounds));
            OnPropertyChanged(nameof(DeviceWarningBounds));
            OnPropertyChanged(nameof(DeviceErrorBounds));
            OnPropertyChanged(nameof(DeviceBatteryBounds));
            OnPropertyChanged(nameof(AcknowledgeAlarmBounds));
            OnPropertyChanged(nameof(CloseButtonBounds));
            // TopLeftLabelText is announced again without changing its value, so views bound to it
            // refresh after the layout change.
            OnPropertyChanged(nameof(TopLeftLabelText));
        }

        public string GasName
        {
            get { return _gasName; }
            set { this.SetValue(ref _gasName, value, nameof(GasName)); }
        }

        public Color GasColor
        {
            get { return _gasColor; }
            set { this.SetValue(ref _gasColor, value, nameof(GasColor)); }
        }

        public double DeviceRotation
        {
            get { return _deviceRotation; }
            set { this.SetValue(ref _deviceRotation, value, nameof(DeviceRotation)); }
        }

        /// <summary>
        /// Besides notifying, each assignment recomputes IsBattery100PercentIconVisible, because
        /// that icon depends on whether the base type is one of the Pac types.
        /// </summary>
        public DeviceBaseType GasDeviceType
        {
            get { return _gasDeviceType; }
            protected set
            {
                this.SetValue(ref _gasDeviceType, value, nameof(GasDeviceType));
                UpdateIsBattery100PercentIconVisible();
            }
        }

        /// <summary>
        /// Written by UpdateMaxSensorAlarm; UpdateGasValue and BlocksAcknowledgement compare
        /// against it.
        /// </summary>
        public SensorAlarm MaxSensorAlarm
        {
            get { return _maxSensorAlarm; }
            protected set { this.SetValue(ref _maxSensorAlarm, value, nameof(MaxSensorAlarm)); }
        }

        /// <summary>
        /// Entry point for a monitor-level alarm; Gases must exist, as the setter pushes the value
        /// into every row.
        /// </summary>
        public void UpdateMonitorAlarm(GasMonitorAlarm alarm)
        {
            MonitorAlarm = alarm;
        }

        public GasMonitorAlarm MonitorAlarm
        {
            get { return _monitorAlarm; }
            // Order matters: the rows get the new alarm first, then ShowDisplayAlarm is derived,
            // and only then do SetUxBackgroundColor and the battery icon read the updated fields.
            // Example: Battery sets ShowDisplayAlarm true and hides the 100 percent battery icon
            // on non-Pac devices; switching back to None clears both effects.
            protected set
            {
                // When SetValue returns true for a new alarm, AlarmAcknowledged is cleared;
                // setting the same alarm again keeps an existing acknowledgement.
                AlarmAcknowledged &= !this.SetValue(ref _monitorAlarm, value, nameof(MonitorAlarm));
                Gases.Apply(gas => gas.MonitorAlarm = value);
                // Only Error and Battery count as display alarms; any other GasMonitorAlarm value
                // turns it off.
                ShowDisplayAlarm = _monitorAlarm == GasMonitorAlarm.Error || _monitorAlarm == GasMonitorAlarm.Battery;
                SetUxBackgroundColor();
                UpdateIsBattery100PercentIconVisible();
            }
        }

        public bool ShowDisplayAlarm
        {
            get { return _showDisplayAlarm; }
            set
            {
                if (this.SetValue(ref _showDisplayAlarm, value, nameof(ShowDisplayAlarm)))
                {
                    OnPropertyChanged(() => _showDisplayAlarm);
                }
            }
        }

        /// <summary>
        /// Written by SetUxBackgroundColor, which the IsZoomMode and MonitorAlarm setters call.
        /// </summary>
        public Color UxBackgroundColor
        {
            get { return _uxBackgroundColor; }
            set { this.SetValue(ref _uxBackgroundColor, value, nameof(UxBackgroundColor)); }
        }

        public bool IsBattery100PercentIconVisible
        {
            get { return _isBattery100PercentIconVisible; }
            protected set { this.SetValue(ref _isBattery100PercentIconVisible, value, nameof(IsBattery100PercentIconVisible)); }

        }

        /// <summary>
        /// Pac and PacFl never show the icon; every other base type shows it unless the current
        /// monitor alarm is Battery. It reads the field _monitorAlarm, so it must run after
        /// MonitorAlarm has stored its value.
        /// </summary>
        private void UpdateIsBattery100PercentIconVisible()
        {
            if (GasDeviceType == DeviceBaseType.Pac || GasDeviceType == DeviceBaseType.PacFl)
            {
                IsBattery100PercentIconVisible = false;
            }
            else
            {
                IsBattery100PercentIconVisible = (_monitorAlarm != GasMonitorAlarm.Battery);
            }
        }

        /// <summary>
        /// Builds one GasItem per configured gas, giving each the total count and its position so
        /// the row chooses its grid row and font sizes; every item gets WaitForNextUiUpdate, so all
        /// of them blink on the same tick.
        /// </summary>
        private void ConfigureGases(DeviceConfiguration deviceConfiguration)
        {
            Gases.Clear();
            int count = deviceConfiguration.Gases.Count();
            int index = 0;
            foreach (var config in deviceConfiguration.Gases)
            {
                Gases.Add(new GasItem(config, WaitForNextUiUpdate, count, index));
                index++;
            }

            // Recomputed after all rows are added because MaxSensorAlarm and
            // IsAlarmAcknowledgeable look at the whole list; it needs at least one row, as Max
            // over an empty sequence throws InvalidOperationException.
            UpdateMaxSensorAlarm();

            // The second gas name and color are only refreshed when there are at least two gases;
            // with one gas they keep the values from a previous configuration.
            if (Gases.Count() > 1)
            {
                SecondGasName = Gases.ElementAt(1).GasName;
                SecondGasColor = Gases.ElementAt(1).Gas.GasColor();
            }

        }

        /// <summary>
        /// Derives the overall alarm level, then decides acknowledgeability: with no alarm the
        /// command is enabled, otherwise it stays enabled only if no row at the maximum level
        /// forbids acknowledging that level. Losing acknowledgeability also drops an earlier
        /// acknowledgement, and ChangeCanExecute makes bound buttons query the command again.
        /// </summary>
        private void UpdateMaxSensorAlarm()
        {
            // Max works on the underlying integers, so the result follows the numeric order of the
            // SensorAlarm members.
            MaxSensorAlarm = (SensorAlarm)Gases.Select(x => x.Alarm).Cast<int>().Max();
            // Wenn O2 A1, ist das A2
            MaxSensorAlarm = (SensorAlarm)Gases.Select(x => x.Gas == Gas.O2 && x.Alarm == SensorAlarm.A1 ? SensorAlarm.A2 : x.Alarm).Cast<int>().Max();
            if (MaxSensorAlarm == SensorAlarm.None)
            {
                IsAlarmAcknowledgeable = true;
            }
            else
            {
                // Example: CO at A1 and O2 at A1 give MaxSensorAlarm A2 through the O2 rule; if
                // the O2 row's configuration has IsA2Acknowledgeable false, BlocksAcknowledgement
                // returns true for it and the command is disabled, while the CO row is skipped
                // because A1 is below the maximum.
                IsAlarmAcknowledgeable = !Gases.Any(BlocksAcknowledgement);
            }

            if (!IsAlarmAcknowledgeable)
            {
                AlarmAcknowledged = false;
            }

            AcknowledgeAlarm.ChangeCanExecute();
        }

        /// <summary>
        /// Decides whether one row stops the current maximum alarm from being acknowledged.
        /// Example: with MaxSensorAlarm A1, a row at A1 whose IsA1Acknowledgeable is false returns
        /// true, and a row at None returns false at the first check.
        /// </summary>
        private bool BlocksAcknowledgement(GasItem g)
        {
            // Only gases at the overall maximum level are checked, an O2 gas at A1 as one at A2.
            if ((g.Gas == Gas.O2 && g.Alarm == SensorAlarm.A1 ? SensorAlarm.A2 : g.Alarm) != MaxSensorAlarm)
            {
                return false;
            }

            // A row at the maximum level blocks only when its configuration forbids acknowledging
            // that level; any other maximum value falls through to false.
            if (MaxSensorAlarm == SensorAlarm.A1 && !g.GasConfiguration.IsA1Acknowledgeable)
            {
                return true;
            }

            if (MaxSensorAlarm == SensorAlarm.A2 && !g.GasConfiguration.IsA2Acknowledgeable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hands out one shared task per one-second tick: callers arriving while a delay is pending
        /// get the same task and therefore the same result. When the delay ends, the continuation
        /// flips _alarmDisplayStatus and clears _currentUiUpdate before returning, so the next
        /// caller starts a new tick. Results alternate, for example true, false, true on successive
        /// ticks, which GasItem uses to switch between the value and the alarm name.
        /// </summary>
        public Task<bool> WaitForNextUiUpdate()
        {
            if (_currentUiUpdate != null)
            {
                return _currentUiUpdate;
            }

            return _currentUiUpdate = Task.Delay(1000).ContinueWith((status) =>
            {
                _alarmDisplayStatus = !_alarmDisplayStatus;
                _currentUiUpdate = null;
                return _alarmDisplayStatus;
            });
        }

        /// <summary>
        /// Returns the result of the most recent tick without waiting; the value changes only when
        /// a tick started by WaitForNextUiUpdate completes.
        /// </summary>
        public bool GetAlarmStatus()
        {
            return _alarmDisplayStatus;
        }

        /// <summary>
        /// Null until the first UpdateDeviceConfiguration; after that each configuration gets a new
        /// ObservableCollection.
        /// </summary>
        public IList<GasItem> Gases { get; private set; }

        private bool _is7000Visible;
        private bool _is6000Visible;
        private bool _is6500Visible;
        private bool _is8000Visible;
        private bool _is8500Visible;
        private bool _isOtherDeviceVisible;
        private string _topLeftLabelText;
        private string _secondGasName;
        private Color _secondGasColor;
        private bool _isXam8000Visible;
        private bool _isXam3500Visible;
        private bool _is2800Or5800Visible;
        private bool _isWarningImageVisible;
        private bool _isAlarmImageVisible;
        private bool _isAliveImageVisible;
        private DeviceBaseType _gasDeviceType;
        private SensorAlarm _maxSensorAlarm;
        private GasMonitorAlarm _monitorAlarm;
        private bool _showDisplayAlarm;
        private bool _isBattery100PercentIconVisible;
        private bool _isAlarmTextVisible;
        private string _alarmText;
        private string _pacFlValue;
        private Unit _pacFlUnit;

        /// <summary>
        /// Like the other flags in this group, it notifies through SetValue and raises a second
        /// notification when the value changed.
        /// </summary>
        public bool Is7000Visible
        {
            get { return _is7000Visible; }
            set { if (this.SetValue(ref _is7000Visible, value, nameof(Is7000Visible))) { OnPropertyChanged(() => Is7000Visible); } }
        }

        public bool Is6000Visible
        {
            get { return _is6000Visible; }
            set { if (this.SetValue(ref _is6000Visible, value, nameof(Is6000Visible))) { OnPropertyChanged(() => Is6000Visible); } }
        }

        public bool Is6500Visible
        {
            get { return _is6500Visible; }
            set { if (this.SetValue(ref _is6500Visible, value, nameof(Is6500Visible))) { OnPropertyChanged(() => Is6500Visible); } }
        }

        public bool Is8000Visible
        {
            get { return _is8000Visible; }
            set { if (this.SetValue(ref _is8000Visible, value, nameof(Is8000Visible))) { OnPropertyChanged(() => Is8000Visible); } }
        }

        public bool Is8500Visible
        {
            get { return _is8500Visible; }
            set { if (this.SetValue(ref _is8500Visible, value, nameof(Is8500Visible))) { OnPropertyChanged(() => Is8500Visible); } }
        }

        public bool IsOtherDeviceVisible
        {
            get { return _isOtherDeviceVisible; }
            set { if (this.SetValue(ref _isOtherDeviceVisible, value, nameof(IsOtherDeviceVisible))) { OnPropertyChanged(() => IsOtherDeviceVisible); } }
        }

        public bool IsXam8000Visible
        {
            get { return _isXam8000Visible; }
            set { if (this.SetValue(ref _isXam8000Visible, value, nameof(IsXam8000Visible))) { OnPropertyChanged(() => Is8500Visible); } }
        }

        public bool IsXam3500Visible
        {
            get { return _isXam3500Visible; }
            set { if (this.SetValue(ref _isXam3500Visible, value, nameof(IsXam3500Visible))) { OnPropertyChanged(() => IsXam3500Visible); } }
        }

        public bool Is2800Or5800Visible
        {
            get { return _is2800Or5800Visible; }
            set { if (this.SetValue(ref _is2800Or5800Visible, value, nameof(Is2800Or5800Visible))) { OnPropertyChanged(() => Is2800Or5800Visible); } }
        }

        /// <summary>
        /// Each listed type sets exactly one of the seven flags Is6000Visible, Is6500Visible,
        /// Is7000Visible, Is8000Visible, Is8500Visible, IsOtherDeviceVisible and
        /// Is2800Or5800Visible to true and the rest to false. A type without a case leaves all
        /// flags as they were.
        /// </summary>
        private void SetDeviceTypeVisibility(GasMonitorType gasMonitorType)
        {
            switch (gasMonitorType)
            {
                // Pac5500, Pac7000, Xam2500, Xam5000, Xam5600, Xam8000 and Xam3500 all fall under
                // IsOtherDeviceVisible.
                case GasMonitorType.Pac5500:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Pac6000:
                    Is6000Visible = true;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Pac6500:
                    Is6000Visible = false;
                    Is6500Visible = true;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Pac7000:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Pac8000:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = true;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Pac8500:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = true;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Xam2500:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
                // Xam2800 and Xam5800 share Is2800Or5800Visible.
                case GasMonitorType.Xam2800:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = true;
                    break;
                case GasMonitorType.Xam5000:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Xam5600:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Xam5800:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = true;
                    break;
                case GasMonitorType.Xam7000:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = true;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = false;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Xam8000:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
                case GasMonitorType.Xam3500:
                    Is6000Visible = false;
                    Is6500Visible = false;
                    Is7000Visible = false;
                    Is8000Visible = false;
                    Is8500Visible = false;
                    IsOtherDeviceVisible = true;
                    Is2800Or5800Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Set from PacFlLabelHandler after ReplaceSmallNumbers; ConfigureDeviceImage announces it
        /// again after a layout change.
        /// </summary>
        public string TopLeftLabelText
        {
            get { return _topLeftLabelText; }
            set { if (this.SetValue(ref _topLeftLabelText, value, nameof(TopLeftLabelText))) { OnPropertyChanged(() => TopLeftLabelText); } }
        }

        public string SecondGasName
        {
            get { return _secondGasName; }
            set { if (this.SetValue(ref _secondGasName, value, nameof(SecondGasName))) { OnPropertyChanged(() => SecondGasName); } }
        }

        public Color SecondGasColor
        {
            get { return _secondGasColor; }
            set { if (this.SetValue(ref _secondGasColor, value, nameof(SecondGasColor))) { OnPropertyChanged(() => SecondGasColor); } }
        }

        /// <summary>
        /// This flag and the three image flags below are set together by OnImageStateChanged.
        /// </summary>
        public bool IsNormalImageVisible
        {
            get { return _isNormalImageVisible; }
            set { if (this.SetValue(ref _isNormalImageVisible, value, nameof(IsNormalImageVisible))) { OnPropertyChanged(() => IsNormalImageVisible); } }
        }

        public bool IsWarningImageVisible
        {
            get { return _isWarningImageVisible; }
            set { if (this.SetValue(ref _isWarningImageVisible, value, nameof(IsWarningImageVisible))) { OnPropertyChanged(() => _isWarningImageVisible); } }
        }

        public bool IsAlarmImageVisible
        {
            get { return _isAlarmImageVisible; }
            set { if (this.SetValue(ref _isAlarmImageVisible, value, nameof(IsAlarmImageVisible))) { OnPropertyChanged(() => IsAlarmImageVisible); } }
        }

        public bool IsAliveImageVisible
        {
            get { return _isAliveImageVisible; }
            set { if (this.SetValue(ref _isAliveImageVisible, value, nameof(IsAliveImageVisible))) { OnPropertyChanged(() => IsAliveImageVisible); } }
        }

        public bool IsAlarmTextVisible
        {
            get { return _isAlarmTextVisible; }
            set { if (this.SetValue(ref _isAlarmTextVisible, value, nameof(IsAlarmTextVisible))) { OnPropertyChanged(() => IsAlarmTextVisible); } }
        }

        public string AlarmText
        {
            get { return _alarmText; }
            set { if (this.SetValue(ref _alarmText, value, nameof(AlarmText))) { OnPropertyChanged(() => AlarmText); } }
        }

        public string PacFlValue
        {
            get { return _pacFlValue; }
            set { if (this.SetValue(ref _pacFlValue, value, nameof(PacFlValue))) { OnPropertyChanged(() => PacFlValue); } }
        }
        public Unit PacFlUnit
        {
            get { return _pacFlUnit; }
            set { if (this.SetValue(ref _pacFlUnit, value, nameof(PacFlUnit))) { OnPropertyChanged(() => PacFlUnit); } }
        }

        /// <summary>
        /// Reads IsZoomMode without changing it, so it must be called after IsZoomMode is updated:
        /// the zoom-out icon shows while zoomed in, the zoom-in icon otherwise.
        /// </summary>
        public void SetZoomImage()
        {
            ZoomImageSource = IsZoomMode ? ZoomOutImageSource : ZoomInImageSource;
        }

        /// <summary>
        /// The pending tick shared by WaitForNextUiUpdate; null when no tick is running.
        /// </summary>
        Task<bool> _currentUiUpdate;
        private string _gasName;
        private Color _gasColor;
        private double _deviceRotation;
        /// <summary>
        /// Flipped once per completed tick and returned as that tick's result.
        /// </summary>
        private bool _alarmDisplayStatus;

        /// <summary>
        /// Warning mode needs both a display alarm (Error or Battery) and zoom mode. Example: a
        /// Battery alarm while zoomed gives yellow; the same alarm unzoomed, or zoomed with no
        /// display alarm, gives the default color. It reads the backing fields, so callers update
        /// them first.
        /// </summary>
        private void SetUxBackgroundColor()
        {
            var warningMode = _showDisplayAlarm && _isZoomMode;
            UxBackgroundColor = warningMode ? Color.Yellow : Color.FromHex("#BFC8C5");
        }

        /// <summary>
        /// Shared x position of the warning, error and battery icons in the rotated Xam7000 layout.
        /// </summary>
        private static int DEVICE_ICON_X_XAM7000 = 725;

        /// <summary>
        /// One row of the gas list: wraps a GasConfiguration, holds the live value and alarm,
        /// precomputes grid and font settings from the number of gases, and blinks while at A1 or
        /// A2 by awaiting the shared tick from the owning view model.
        /// </summary>
        public class GasItem : ObservableBase
        {
            /// <summary>
            /// Supplied by the view model as WaitForNextUiUpdate, so every row waits on the same
            /// tick.
            /// </summary>
            readonly Func<Task<bool>> _nextUiUpdateScheduler;

            internal GasConfiguration GasConfiguration { get; private set; }

            public string ValueFormat => GasConfiguration.ValueFormat;

            /// <summary>
            /// Error overrides everything and shows the error text; otherwise, while the blink flag
            /// is on, the alarm name such as A1 is shown, and else the value through ValueFormat.
            /// Example: a row at A2 with value 12 alternates between the formatted 12 and A2 on
            /// each tick.
            /// </summary>
            public string FormattedValue
            {
                get { return MonitorAlarm == GasMonitorAlarm.Error ? ERROR_MONITOR_ALARM_DISPLAY : (_displayAlarmValue ? Alarm.ToString() : string.Format(ValueFormat, Value)); }
            }

            /// <summary>
            /// Always the formatted number, ignoring monitor and sensor alarms.
            /// </summary>
            public string FormattedValueOnly
            {
                get { return string.Format(ValueFormat, Value); }
            }

            /// <summary>
            /// Red while the row's blink loop has set the flag, transparent otherwise.
            /// </summary>
            public Color RowColor
            {
                get
                {
                    return _displayAlarmRowColor ? Color.Red : Color.Transparent;
                }
            }

            public Unit Unit => GasConfiguration.Unit;

            public Gas Gas => GasConfiguration.Gas;

            public string GasName => GasConfiguration.Gas.LocalizedString().ReplaceSmallNumbers();

            public int GasRow { get; set; }

            public int GasNameRow { get; set; }

            public int UnitColumn { get; set; }

            public int ValueRow { get; set; }

            public int ValueRowSpan { get; set; }

            public int ValueFontSize { get; set; }

            public int LabelFontSize { get; set; }

            public int ValueFontSizeX7000 { get; set; }

            public int LabelFontSizeX7000 { get; set; }

            public int ValueFontSizeXam2800And5800 { get; set; }

            public int LabelFontSizeXam2800And5800 { get; set; }

            public LayoutOptions UnitHorizontalOptions { get; set; }

            public LayoutOptions UnitVerticalOptions { get; set; }

            public LayoutOptions LabelVerticalOptions { get; set; }

            public LayoutOptions PacUnitHorizontalOptions { get; set; }

            public int RowSpacing { get; set; }

            /// <summary>
            /// Value and Alarm go through their setters; with Alarm None no blink loop starts, so
            /// the scheduler can be stored last without being needed yet. The row index becomes
            /// GasRow and the total count chooses layout and fonts.
            /// </summary>
            public GasItem(GasConfiguration gasConfiguration, Func<Task<bool>> nextUiUpdateScheduler, int count, int index)
            {
                GasConfiguration = gasConfiguration;
                Value = 0;
                Alarm = SensorAlarm.None;
                GasRow = index;
                CalculateColumn(count);
                // Vol units center the unit label in PacUnitHorizontalOptions; every other unit
                // aligns it to the end.
                PacUnitHorizontalOptions = GasConfiguration.Unit == Unit.Vol ? LayoutOptions.CenterAndExpand : LayoutOptions.EndAndExpand;
                _nextUiUpdateScheduler = nextUiUpdateScheduler;
            }

            /// <summary>
            /// Up to four gases give one value row with the name on row 1 and larger fonts (35 and
            /// 20); five gases switch to a two-row value span with 27 and 15 and spacing 4; six or
            /// more keep 27 and 15 but pack rows with spacing 1 and start or end alignment.
            /// Device-specific font sizes follow.
            /// </summary>
            private void CalculateColumn(int count)
            {
                if (count <= 4)
                {
                    GasNameRow = 1;
                    UnitColumn = 1;
                    ValueRow = 0;
                    ValueRowSpan = 1;
                    ValueFontSize = 35;
                    LabelFontSize = 20;
                    UnitHorizontalOptions = LayoutOptions.EndAndExpand;
                    UnitVerticalOptions = LayoutOptions.Center;
                    LabelVerticalOptions = LayoutOptions.Start;
                    RowSpacing = 6;
                }
                else if (count == 5)
                {
                    GasNameRow = 0;
                    UnitColumn = 0;
                    ValueRow = 0;
                    ValueRowSpan = 2;
                    ValueFontSize = 27;
                    LabelFontSize = 15;
                    UnitHorizontalOptions = LayoutOptions.StartAndExpand;
                    UnitVerticalOptions = LayoutOptions.Center;
                    LabelVerticalOptions = LayoutOptions.Center;
                    RowSpacing = 4;
                }
                else if (count > 5)
                {
                    GasNameRow = 0;
                    UnitColumn = 0;
                    ValueRow = 0;
                    ValueRowSpan = 2;
                    ValueFontSize = 27;
                    LabelFontSize = 15;
                    UnitHorizontalOptions = LayoutOptions.StartAndExpand;
                    UnitVerticalOptions = LayoutOptions.Start;
                    LabelVerticalOptions = LayoutOptions.End;
                    RowSpacing = 1;
                }
                else
                {
                    GasNameRow = 0;
                    UnitColumn = 0;
                    ValueRow = 0;
                    ValueRowSpan = 2;
                    ValueFontSize = 30;
                    LabelFontSize = 15;
                    UnitHorizontalOptions = LayoutOptions.StartAndExpand;
                    UnitVerticalOptions = LayoutOptions.Start;
                    LabelVerticalOptions = LayoutOptions.End;
                    RowSpacing = 1;
                }

                CalculateColumnForXam7000(count);
                CalculateColumnForXam2800AndXam5800(count);
            }

            /// <summary>
            /// Font sizes for the Xam7000 layout: 30 and 20 up to four gases, 27 and 20 at five, 25
            /// and 18 above.
            /// </summary>
            private void CalculateColumnForXam7000(int count)
            {
                if (count <= 4)
                {
                    ValueFontSizeX7000 = 30;
                    LabelFontSizeX7000 = 20;
                }
                else if (count == 5)
                {
                    ValueFontSizeX7000 = 27;
                    LabelFontSizeX7000 = 20;
                }
                else
                {
                    ValueFontSizeX7000 = 25;
                    LabelFontSizeX7000 = 18;
                }
            }

            /// <summary>
            /// Font sizes for the Xam2800 and Xam5800 layout: 40 and 15 up to four gases, 30 and 12
            /// at five, 25 and 10 above.
            /// </summary>
            private void CalculateColumnForXam2800AndXam5800(int count)
            {
                if (count <= 4)
                {
                    ValueFontSizeXam2800And5800 = 40;
                    LabelFontSizeXam2800And5800 = 15;
                }
                else if (count == 5)
                {
                    ValueFontSizeXam2800And5800 = 30;
                    LabelFontSizeXam2800And5800 = 12;
                }
                else
                {
                    ValueFontSizeXam2800And5800 = 25;
                    LabelFontSizeXam2800And5800 = 10;
                }
            }

            /// <summary>
            /// A change refreshes both formatted strings, since both are computed from Value.
            /// </summary>
            public decimal Value
            {
                get { return _value; }
                set
                {
                    if (this.SetValue(ref _value, value, nameof(Value)))
                    {
                        OnPropertyChanged(() => FormattedValue);
                        OnPropertyChanged(() => FormattedValueOnly);
                    }
                }
            }

            /// <summary>
            /// Set for every row by the view model's MonitorAlarm setter; a change refreshes
            /// FormattedValue so Error shows the error text.
            /// </summary>
            public GasMonitorAlarm MonitorAlarm
            {
                get { return _monitorAlarm; }
                set
                {
                    if (SetValue(ref _monitorAlarm, value, nameof(MonitorAlarm)))
                    {
                        OnPropertyChanged(() => FormattedValue);
                        OnPropertyChanged(() => RowColor);
                    }
                }
            }

            /// <summary>
            /// Every change of the sensor alarm restarts the blink state through CheckBlinkUpdate;
            /// setting the same value again does nothing.
            /// </summary>
            public SensorAlarm Alarm
            {
                get { return _sensorAlarm; }
                set
                {
                    if (SetValue(ref _sensorAlarm, value, nameof(Alarm)))
                    {
                        CheckBlinkUpdate();
                    }
                }
            }

            private decimal _value;
            private GasMonitorAlarm _monitorAlarm;
            private SensorAlarm _sensorAlarm;

            /// <summary>
            /// Written from the blink loop, which runs on a thread-pool task, and read by
            /// FormattedValue and RowColor.
            /// </summary>
            volatile bool _displayAlarmValue;
            volatile bool _displayAlarmRowColor;

            /// <summary>
            /// Cancels the blink loop of the previous alarm; replaced on each CheckBlinkUpdate.
            /// </summary>
            CancellationTokenSource _cancelBlinking;

            /// <summary>
            /// Stops any running loop, resets both flags and announces them, then starts a new loop
            /// only for A1 or A2. The loop awaits each shared tick, sets the value flag to the tick
            /// result and keeps the row red. When cancelled it leaves the loop and throws, so the
            /// task ends as Canceled and the OnlyOnCanceled continuation clears the flags again.
            /// </summary>
            private void CheckBlinkUpdate()
            {
                if (_cancelBlinking != null)
                {
                    _cancelBlinking.Cancel();
                    _cancelBlinking.Dispose();
                }
                _cancelBlinking = new CancellationTokenSource();
                _displayAlarmValue = false;
                _displayAlarmRowColor = false;
                OnPropertyChanged(() => FormattedValue);
                OnPropertyChanged(() => RowColor);
                if (Alarm == SensorAlarm.A1 || Alarm == SensorAlarm.A2)
                {
                    var cancel = _cancelBlinking.Token;
                    // The token is also passed to Task.Run, so a cancel before the delegate starts
                    // still ends in the Canceled state and runs the reset continuation.
                    Task.Run(async () =>
                    {
                        while (!cancel.IsCancellationRequested)
                        {
                            var displayAlarmValue = await _nextUiUpdateScheduler();
                            _displayAlarmValue = displayAlarmValue;
                            _displayAlarmRowColor = true;
                            OnPropertyChanged(() => FormattedValue);
                            OnPropertyChanged(() => RowColor);
                        }

                        // Throwing here marks the task as cancelled; without it the task would
                        // complete normally and the OnlyOnCanceled continuation would not reset
                        // the flags.
                        cancel.ThrowIfCancellationRequested();
                    }, cancel).ContinueWith((t) =>
                    {
                        _displayAlarmValue = false;
                        _displayAlarmRowColor = false;
                        OnPropertyChanged(() => FormattedValue);
                        OnPropertyChanged(() => RowColor);
                    }, TaskContinuationOptions.OnlyOnCanceled);
                }
            }

            /// <summary>
            /// Text shown in FormattedValue while the monitor alarm is Error.
            /// </summary>
            static string ERROR_MONITOR_ALARM_DISPLAY = "--";
        }
    }
}
