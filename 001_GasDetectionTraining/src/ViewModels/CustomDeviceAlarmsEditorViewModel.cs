using System;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Xfvvm;
using GasDetectionTraining.Extensions;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    /// <summary>
    /// View model for the edit alarm view.
    /// </summary>
    public class CustomDeviceAlarmsEditorViewModel : ViewModelBase
    {
        private Gas _gas;
        private decimal _alarm1;
        private decimal _alarm2;
        private bool _isAlarm1Acknowledgeable;
        private bool _isAlarm2Acknowledgeable;
        private SensorAlarm _chosenAlarm;
        private bool _isAndroid;

        /// <summary>
        /// Gas which alarms needs to be changed.
        /// </summary>
        public Gas Gas
        {
            get { return _gas; }
            set
            {
                SetValue(ref _gas, value);
                // The title follows the gas, so a null gas would reach LocalizedString; the gas
                // must be set before the view shows.
                Title = value.LocalizedString();
            }
        }

        /// <summary>
        /// Chosen measurement unit.
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// Count of digits to display just integer part.
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// Count of digits after a decimal point for displaying fraction.
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// Minimal value of the gas.
        /// 
        /// <para> Used only for validation of the custom device. </para>
        /// </summary>
        public decimal Minimum { get; set; }

        /// <summary>
        /// Maximum value of the gas.
        /// 
        /// <para> Used only for validation of the custom device. </para>
        /// </summary>
        public decimal Maximum { get; set; }

        /// <summary>
        /// Increment for changing of value (value += Increment).
        /// </summary>
        public decimal Increment { get; set; }

        /// <summary>
        /// Value of the first alarm depending on unit of measurement.
        /// </summary>
        public decimal Alarm1
        {
            get { return _alarm1; }
            set
            {
                // Either alarm feeds the bounds of the other one, so every change re-announces them.
                if (SetValue(ref _alarm1, value))
                {
                    OnPropertyChanged(nameof(ActualValue));
                    OnPropertyChanged(nameof(ActualMinimum));
                    OnPropertyChanged(nameof(ActualMaximum));
                }
            }
        }

        /// <summary>
        /// Value of the second alarm depending on unit of measurement.
        /// </summary>
        public decimal Alarm2
        {
            get { return _alarm2; }
            set
            {
                if (SetValue(ref _alarm2, value))
                {
                    OnPropertyChanged(nameof(ActualValue));
                    OnPropertyChanged(nameof(ActualMinimum));
                    OnPropertyChanged(nameof(ActualMaximum));
                }
            }
        }

        /// <summary>
        /// Value of acknowledgeable state for first alarm.
        /// </summary>
        public bool IsAlarm1Acknowledgeable
        {
            get { return _isAlarm1Acknowledgeable; }
            set
            {
                // IsAlarmAcknowledgeable reflects only the selected alarm, so only that one raises
                // its notice.
                if (SetValue(ref _isAlarm1Acknowledgeable, value) && ChosenAlarm == SensorAlarm.A1)
                {
                    OnPropertyChanged(nameof(IsAlarmAcknowledgeable));
                }
            }
        }

        /// <summary>
        /// Value of acknowledgeable state for second alarm.
        /// </summary>
        public bool IsAlarm2Acknowledgeable
        {
            get { return _isAlarm2Acknowledgeable; }
            set
            {
                if (SetValue(ref _isAlarm2Acknowledgeable, value) && ChosenAlarm == SensorAlarm.A2)
                {
                    OnPropertyChanged(nameof(IsAlarmAcknowledgeable));
                }
            }
        }

        /// <summary>
        /// Selected alarm.
        /// </summary>
        public SensorAlarm ChosenAlarm
        {
            get { return _chosenAlarm; }
            set
            {
                // Every derived property depends on the selection, so switching alarms refreshes
                // all of them at once.
                if (SetValue(ref _chosenAlarm, value))
                {
                    OnPropertyChanged(nameof(ActualValue));
                    OnPropertyChanged(nameof(ActualMinimum));
                    OnPropertyChanged(nameof(ActualMaximum));
                    OnPropertyChanged(nameof(IsAlarmAcknowledgeable));
                }
            }
        }

        /// <summary>
        /// Gets valid minimum for selected alarm.
        /// </summary>
        public decimal ActualMinimum
        {
            get
            {
                // Alarm 1 runs from Minimum up to one step below alarm 2, and alarm 2 from one
                // step above alarm 1 up to Maximum. With Minimum 0, Maximum 100, Increment 1 and
                // alarms 20 and 50, alarm 1 may range over 0..49 and alarm 2 over 21..100.
                return ChosenAlarm == SensorAlarm.A1
                    ? Minimum
                    : Alarm1 + Increment;
            }
        }

        /// <summary>
        /// Gets valid maximum for selected alarm.
        /// </summary>
        public decimal ActualMaximum
        {
            get
            {
                // The bounds come from the stored alarms, so each alarm must be set before
                // ChosenAlarm for the range to be right.
                return ChosenAlarm == SensorAlarm.A2
                    ? Maximum
                    : Alarm2 - Increment;
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected alarm.
        /// </summary>
        public decimal ActualValue
        {
            get
            {
                return ChosenAlarm == SensorAlarm.A1 ? Alarm1 : Alarm2;
            }
            set
            {
                // Any value other than A1 is treated as alarm 2.
                if (ChosenAlarm == SensorAlarm.A1)
                {
                    Alarm1 = value;
                }
                else
                {
                    Alarm2 = value;
                }

                // This is raised even when the value is unchanged or the other alarm was set, so a
                // bound control can redraw after the change.
                OnPropertyChanged(nameof(ActualValue));
            }
        }

        /// <summary>
        /// Gets or sets the value of is alarm acknowledgeable state for selected alarm.
        /// </summary>
        public bool IsAlarmAcknowledgeable
        {
            get
            {
                return ChosenAlarm == SensorAlarm.A1
                    ? IsAlarm1Acknowledgeable
                    : IsAlarm2Acknowledgeable;
            }
            set
            {
                if (ChosenAlarm == SensorAlarm.A1)
                {
                    IsAlarm1Acknowledgeable = value;
                }
                else
                {
                    IsAlarm2Acknowledgeable = value;
                }

                // Raised every time, for the same reason as ActualValue.
                OnPropertyChanged(nameof(IsAlarmAcknowledgeable));
            }
        }

        /// <summary>
        /// Gets or sets whether the app runs on Android.
        /// </summary>
        public bool IsAndroid
        {
            get { return _isAndroid; }
            set { SetValue(ref _isAndroid, value); }
        }

        /// <summary>
        /// Command for switching between alarms.
        /// </summary>
        public Command<SensorAlarm> SwitchAlarm { get; private set; }

        /// <summary>
        /// Command for going back.
        /// </summary>
        public Command Cancel { get; private set; }

        /// <summary>
        /// Command for saving the alarm.
        /// </summary>
        public Command Save { get; private set; }

        /// <summary>
        /// Occurs when edit should be closed.
        /// </summary>
        public event Action Cancelled;

        /// <summary>
        /// Occurs when edit should be closed and the hard copy of gas monitor need to be saved.
        /// </summary>
        public event Action<Gas, decimal, decimal, bool, bool> Saved;
        
        public bool CanCustomDeviceEditorOpened = true;

        /// <summary>
        /// Initializes a new instance of <see cref="CustomDeviceAlarmsEditorViewModel"/> class.
        /// </summary>
        public CustomDeviceAlarmsEditorViewModel()
            : base()
        {
            SwitchAlarm = new Command<SensorAlarm>((alarm) =>
            {
                ChosenAlarm = alarm;
            });

            Cancel = new Command(() =>
            {
                Cancelled?.Invoke();
            });
            Save = new Command(() =>
            {
                // The values go out as they stand; this class does not clamp them to the range.
                Saved?.Invoke(Gas, Alarm1, Alarm2, IsAlarm1Acknowledgeable, IsAlarm2Acknowledgeable);
            });


            // The platform is read once, at construction.
            IsAndroid = Device.RuntimePlatform == Device.Android;
        }
    }
}
