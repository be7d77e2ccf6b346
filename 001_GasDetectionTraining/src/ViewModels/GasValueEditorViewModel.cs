/*
 * Backs an editor for one gas value in one phase. The caller fills Gas, Mode, the range and
 * increment, the neutral and two alarm thresholds and Precision, then sets ActualValue. The editor
 * reports back through GasValueSended with the gas and chosen value, or through
 * GasValueEditCanceled. Each change to ActualValue recomputes the ActualAlarm label from the three
 * thresholds, so the thresholds must be set first; setting them later does not refresh the label.
 */
using Domain = GasDetectionTraining.Business.Domain;
using Training = GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class GasValueEditorViewModel : ViewModelBase
    {
        public event Action<Domain.Gas, decimal> GasValueSended = (a, b) => {};
        public event Action GasValueEditCanceled = () => {};

        private Training.PhaseMode _mode;
        private decimal _valueMinimum;
        private decimal _valueMaximum;
        private decimal _valueIncrement;
        private bool _isAndroid;
        private decimal _targetValueNeutral;
        private string _formatValueNeutral;
        private decimal _targetValueA1;
        private string _formatValueA1;
        private decimal _targetValueA2;
        private string _formatValueA2;
        private decimal _actualValue;
        private float _digits;
        private int _precision;
        private string _actualAlarm;
        private Domain.Unit _unit;

        public bool IsCustomScenarioActive { get; set; }

        public bool CanValueEditorOpened = true;

        public GasValueEditorViewModel()
        {
            SendGasValue = new Command(() =>
            {
                // Reports Gas together with ActualValue as it stands when the command runs.
                GasValueSended(Gas, ActualValue);
            });

            CancelGasValueEdit = new Command(() =>
            {
                GasValueEditCanceled();
            });

            // Lets the view set the value from a command parameter. This goes through the same
            // setter as a direct assignment, so the alarm label updates as well.
            ChangeActualValueTo = new Command<decimal>(ChangeActualValue);

            IsCustomScenarioActive = false;
            // Compares against the literal platform name, which Xamarin.Forms reports as
            // RuntimePlatform on Android.
            IsAndroid = Xamarin.Forms.Device.RuntimePlatform == "Android";
        }

        public void ChangeActualValue(decimal value)
        {
            ActualValue = value;
        }

        public ICommand ChangeActualValueTo { get; private set; }
        public ICommand SendGasValue { get; private set; }
        public ICommand CancelGasValueEdit { get; private set; }

        public Training.PhaseMode Mode
        {
            get => _mode;
            set => SetValue(ref _mode, value);
        }

        public Domain.Gas Gas { get; set; }
        
        public decimal ValueMinimum
        {
            get => _valueMinimum;
            set => SetValue(ref _valueMinimum, value);
        }

        public decimal ValueMaximum
        {
            get => _valueMaximum;
            set => SetValue(ref _valueMaximum, value);
        }

        public decimal ValueIncrement
        {
            get => _valueIncrement;
            set => SetValue(ref _valueIncrement, value);
        }

        public bool IsAndroid
        {
            get => _isAndroid;
            set => SetValue(ref _isAndroid, value);
        }

        public decimal TargetValueNeutral
        {
            get => _targetValueNeutral;
            set => SetValue(ref _targetValueNeutral, value);
        }

        public string FormatValueNeutral
        {
            // The getter ignores _formatValueNeutral and always formats TargetValueNeutral at the
            // current Precision. The setter only stores into that field and raises the
            // notification. Changing TargetValueNeutral or Precision raises no notification for
            // this property.
            get => TargetValueNeutral.Format(Precision);
            set => SetValue(ref _formatValueNeutral, value);
        }

        public decimal TargetValueA1
        {
            get => _targetValueA1;
            set => SetValue(ref _targetValueA1, value);
        }

        public string FormatValueA1
        {
            // Same pattern as FormatValueNeutral, for the first threshold.
            get => TargetValueA1.Format(Precision);
            set => SetValue(ref _formatValueA1, value);
        }

        public decimal TargetValueA2
        {
            get => _targetValueA2;
            set => SetValue(ref _targetValueA2, value);
        }

        public string FormatValueA2
        {
            // Same pattern as FormatValueNeutral, for the second threshold.
            get => TargetValueA2.Format(Precision);
            set => SetValue(ref _formatValueA2, value);
        }

        public decimal ActualValue
        {
            get => _actualValue;
            set
            {
                if (SetValue(ref _actualValue, value))
                {
                    // A value exactly equal to neutral short-circuits to the neutral label without
                    // consulting the thresholds. Any other value is classified by
                    // SensorAlarmExtensions.From against neutral, A1 and A2, and None becomes an
                    // empty label. Assigning the same value again does nothing, since SetValue
                    // reports no change.
                    if (value == TargetValueNeutral)
                    {
                        ActualAlarm = Translation.GasValueEditorView_Alarm_Neutral;
                        return;
                    }

                    var alarm = Domain.SensorAlarmExtensions.From(
                        TargetValueNeutral,
                        TargetValueA1,
                        TargetValueA2,
                        value);

                    ActualAlarm = alarm == Domain.SensorAlarm.None ? string.Empty : alarm.LocalizedString();
                }
            }
        }

        public float Digits
        {
            get => _digits;
            set => SetValue(ref _digits, value);
        }

        public int Precision
        {
            get => _precision;
            set => SetValue(ref _precision, value);
        }

        public string ActualAlarm
        {
            get => _actualAlarm;
            // The setter is private, so the label can only be derived from ActualValue.
            private set => SetValue(ref _actualAlarm, value);
        }

        public Domain.Unit Unit
        {
            get => _unit;
            set => SetValue(ref _unit, value);
        }
    }
}
