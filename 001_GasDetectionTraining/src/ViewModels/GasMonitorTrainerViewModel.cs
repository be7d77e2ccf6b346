/*
 * Drives the trainer screen for one gas monitor. UseGasMonitor builds Items: one SensorWrapper for
 * each gas of every sensor, then a single AlarmWrapper, and the page binds to these rows. The
 * commands mostly relay user actions by raising events: value or alarm edit requests, scenario and
 * phase choice, and finishing. Subscribers answer by calling SetGasValue, SetMonitorAlarm and
 * UpdatingChangingGases, which push results back into the wrappers. Items stays null until
 * UseGasMonitor runs, so those update methods must come after it, because LINQ's OfType throws
 * ArgumentNullException on a null source.
 */
using Domain = GasDetectionTraining.Business.Domain;
using Training = GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class GasMonitorTrainerViewModel : ViewModelBase
    {
        private bool _isScenarioEnabled;

        private float _phaseProgress;

        private float _scenarioProgress;

        private bool _isPhaseRunning;

        private string _nextPhaseName;

        private Training.GasMonitor _gasMonitor;

        /// <summary>
        /// This is a public field, not a property, so changing it raises no PropertyChanged. The
        /// edit commands read it only at the moment they run, so flipping it affects the next tap
        /// and no bound state.
        /// </summary>
        public bool CanEditorOpened = true;

        /// <summary>
        /// Every event starts with an empty handler, so the commands can raise them without a null
        /// check even when nothing has subscribed.
        /// </summary>
        public event Action ScenarioButtonPressed = () => { };
        /// <summary>
        /// Carries the phase being edited, the tapped row's SensorGas and that row's current value
        /// for that phase; ChangeNextValue, for example, sends (Next, gas, NextValue).
        /// </summary>
        public event Action<Training.PhaseMode, Training.SensorGas, decimal> HandleChangeValue = (a, b, c) => { };
        public event Action<Training.PhaseMode, Domain.GasMonitorAlarm> HandleChangeAlarm = (a, b) => { };
        public event Action OpenedTrainingForStudents = () => { };
        public event Action ChoseScenario = () => { };
        public event Action ChosePhase = () => { };
        public event Action FinishedTraining = () => { };

        public bool IsScenarioEnabled
        {
            get => _isScenarioEnabled;
            set
            {
                // ChoosePhase is told to re-query its can-execute predicate, which reads this
                // flag, only when SetValue reports a real change. Without this call a control
                // bound to ChoosePhase would keep its old enabled state.
                if (SetValue(ref _isScenarioEnabled, value))
                {
                    ChoosePhase.ChangeCanExecute();
                }
            }
        }
        public float PhaseProgress
        {
            get => _phaseProgress;
            set => SetValue(ref _phaseProgress, value);
        }
        public float ScenarioProgress
        {
            get => _scenarioProgress;
            set => SetValue(ref _scenarioProgress, value);
        }
        public bool IsPhaseRunning
        {
            get => _isPhaseRunning;
            set => SetValue(ref _isPhaseRunning, value);
        }
        public ICommand PressScenarioButton { get; private set; }
        public ICommand ChangeActualValue { get; private set; }
        public ICommand ChangeNextValue { get; private set; }
        public ICommand ChangeActualMonitorAlarm { get; private set; }
        public ICommand ChangeNextMonitorAlarm { get; private set; }
        public ICommand OpenTrainingForStudents { get; private set; }
        public ICommand ChooseScenario { get; private set; }
        public Command ChoosePhase { get; private set; }

        public string GasMonitorName { get; private set; }

        public string NextPhaseName
        {
            get => _nextPhaseName;
            set => SetValue(ref _nextPhaseName, value);
        }

        /// <summary>
        /// Holds SensorWrapper and AlarmWrapper rows typed as their common base, so one collection
        /// can feed the page. The private setter does not notify, so UseGasMonitor raises the
        /// change itself.
        /// </summary>
        public IReadOnlyCollection<ObservableBase> Items { get; private set; }
        public ICommand FinishTraining { get; private set; }

        public Training.GasMonitor GasMonitor
        {
            get => _gasMonitor;
            set => SetValue(ref _gasMonitor, value);
        }

        public GasMonitorTrainerViewModel()
        {
            // Raises FinishedTraining before clearing IsScenarioEnabled, so handlers still see the
            // scenario as enabled. The reset that follows then disables ChoosePhase.
            FinishTraining = new Command(() =>
            {
                FinishedTraining();
                IsScenarioEnabled = false;
            });

            OpenTrainingForStudents = new Command(() =>
            {
                OpenedTrainingForStudents();
            });

            ChooseScenario = new Command(() =>
            {
                ChoseScenario();
            });

            // The can-execute predicate reads IsScenarioEnabled and is re-evaluated only through
            // the ChangeCanExecute call in that property's setter.
            ChoosePhase = new Command(() =>
            {
                ChosePhase();
            },
            () => IsScenarioEnabled);

            // Value and alarm editing is blocked while a phase is running or while
            // CanEditorOpened is false. The command then does nothing and raises no event.
            ChangeActualValue = new Command<SensorWrapper>((sensor) =>
            {
                if (!IsPhaseRunning && CanEditorOpened)
                {
                    HandleChangeValue(Training.PhaseMode.Actual, sensor.Sensor, sensor.ActualValue);
                }
            });

            ChangeNextValue = new Command<SensorWrapper>((sensor) =>
            {
                if (!IsPhaseRunning && CanEditorOpened)
                {
                    HandleChangeValue(Training.PhaseMode.Next, sensor.Sensor, sensor.NextValue);
                }
            });

            ChangeActualMonitorAlarm = new Command<AlarmWrapper>((alarm) =>
            {
                if (!IsPhaseRunning && CanEditorOpened)
                {
                    HandleChangeAlarm(Training.PhaseMode.Actual, alarm.ActualAlarm);
                }
            });

            ChangeNextMonitorAlarm = new Command<AlarmWrapper>((alarm) =>
            {
                if (!IsPhaseRunning && CanEditorOpened)
                {
                    HandleChangeAlarm(Training.PhaseMode.Next, alarm.NextAlarm);
                }
            });

            PressScenarioButton = new Command(() => ScenarioButtonPressed());

            // Start values: no progress and the scenario disabled, so ChoosePhase begins unable to
            // execute.
            ScenarioProgress = 0;
            PhaseProgress = 0;
            IsScenarioEnabled = false;
        }

        /// <summary>
        /// Replaces all rows for the given monitor. Calling it again drops the previous wrappers
        /// along with their values and IsChanging flags. gasMonitor must not be null, since its
        /// Name is read at once.
        /// </summary>
        public void UseGasMonitor(Training.GasMonitor gasMonitor)
        {
            GasMonitor = gasMonitor;
            GasMonitorName = gasMonitor.Name;
            Title = gasMonitor.Name;

            // Flattens sensors into their gases. A monitor with two sensors carrying three gases
            // and one gas gives four SensorWrapper rows, and the AlarmWrapper is appended as the
            // fifth and last item. Each row starts at its gas's Neutral value with the neutral
            // label for the actual phase. Next-phase values keep their defaults (0, no label)
            // until SetGasValue fills them.
            Items = gasMonitor.Sensors.SelectMany(s => s.Gases)
                .Select(g => new SensorWrapper(g, ChangeActualValue, ChangeNextValue)
                {
                    Parent = this, 
                    ActualValue = g.Neutral, 
                    ActualValueDetails = Translation.GasValueEditorView_Alarm_Neutral
                })
                .OfType<ObservableBase>()
                .Concat(new[] { new AlarmWrapper(ChangeActualMonitorAlarm, ChangeNextMonitorAlarm) })
                .ToList();

            // Items and GasMonitorName have non-notifying private setters, so bindings learn of
            // the new values only from these two calls. GasMonitor already notified through
            // SetValue.
            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => GasMonitorName);
        }

        /// <summary>
        /// Writes a value and its sensor alarm into the row for that gas in the chosen phase, then
        /// picks the detail text. The first row whose gas matches wins, and an unknown gas is
        /// ignored without error.
        /// </summary>
        public void SetGasValue(Training.PhaseMode phaseMode, Domain.Gas gas, decimal value, Domain.SensorAlarm alarm)
        {
            var sensorWrapper = Items.OfType<SensorWrapper>().FirstOrDefault(a => a.Sensor.Gas == gas);

            if (sensorWrapper == null)
            {
                return;
            }

            // A mode matching neither case falls through the switch and changes nothing.
            switch (phaseMode)
            {
                case Training.PhaseMode.Actual:
                    sensorWrapper.ActualValue = value;
                    sensorWrapper.ActualAlarm = alarm;

                    // The neutral check comes first and wins over the alarm: a value equal to the
                    // gas's neutral shows the neutral label even when an alarm is passed.
                    // Otherwise a non-None alarm shows its localized name, and anything else
                    // clears the text.
                    if (Domain.GasExtensions.Neutral(gas) == value)
                    {
                        sensorWrapper.ActualValueDetails = Translation.GasValueEditorView_Alarm_Neutral;
                        break;
                    }

                    if (alarm != Domain.SensorAlarm.None)
                    {
                        sensorWrapper.ActualValueDetails = alarm.LocalizedString();
                        break;
                    }

                    sensorWrapper.ActualValueDetails = string.Empty;

                    break;
                case Training.PhaseMode.Next:
                    sensorWrapper.NextValue = value;
                    sensorWrapper.NextAlarm = alarm;

                    // Same precedence as the actual branch, applied to the next-phase fields.
                    if (Domain.GasExtensions.Neutral(gas) == value)
                    {
                        sensorWrapper.NextValueDetails = Translation.GasValueEditorView_Alarm_Neutral;
                        break;
                    }

                    if (alarm != Domain.SensorAlarm.None)
                    {
                        sensorWrapper.NextValueDetails = alarm.LocalizedString();
                        break;
                    }

                    sensorWrapper.NextValueDetails = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Sets IsChanging on every sensor row: true when its gas is in gases and false otherwise.
        /// Each call therefore replaces the previous set instead of adding to it, and an empty
        /// sequence clears the flag on all rows. gases is enumerated once per row, so a lazy query
        /// is re-run each time.
        /// </summary>
        public void UpdatingChangingGases(IEnumerable<Domain.Gas> gases)
        {
            foreach (var sensorWrapper in Items.OfType<SensorWrapper>())
            {
                sensorWrapper.IsChanging = gases.Contains(sensorWrapper.Sensor.Gas);
            }
        }

        /// <summary>
        /// Toggles the flag through the property, so ChoosePhase's enabled state follows it.
        /// </summary>
        public void ChangeIsScenarioEnabled()
        {
            if (IsScenarioEnabled)
            {
                IsScenarioEnabled = false;
            }
            else
            {
                IsScenarioEnabled = true;
            }
        }

        /// <summary>
        /// Sets the monitor-wide alarm for one phase on the AlarmWrapper that UseGasMonitor
        /// appends. It returns without change when no AlarmWrapper is found or when the mode
        /// matches neither case.
        /// </summary>
        public void SetMonitorAlarm(Training.PhaseMode mode, Domain.GasMonitorAlarm monitorAlarm)
        {
            var alarmWrapper = Items.OfType<AlarmWrapper>().FirstOrDefault();

            if (alarmWrapper == null)
            {
                return;
            }

            switch (mode)
            {
                case Training.PhaseMode.Actual:
                    alarmWrapper.ActualAlarm = monitorAlarm;
                    break;
                case Training.PhaseMode.Next:
                    alarmWrapper.NextAlarm = monitorAlarm;
                    break;
            }
        }
        
        /// <summary>
        /// One gas row in Items. It holds the gas's actual and next-phase value, alarm and detail
        /// text, plus the view model's change commands so the row can bind to them. The view model
        /// writes its fields through SetGasValue and UpdatingChangingGases.
        /// </summary>
        public class SensorWrapper : ObservableBase
        {
            private bool _isChanging;
            private decimal _actualValue;
            private string _actualValueDetails;
            private decimal _nextValue;
            private string _nextValueDetails;
            private Domain.SensorAlarm _actualAlarm;
            private Domain.SensorAlarm _nextAlarm;

            public SensorWrapper(Training.SensorGas sensor, ICommand changeActualValue, ICommand changeNextValue)
            {
                Sensor = sensor;
                ChangeActualValue = changeActualValue;
                ChangeNextValue = changeNextValue;

                // GasName is computed once here and is not refreshed afterwards.
                GasName = Sensor.Gas.LocalizedString();
            }

            /// <summary>
            /// UseGasMonitor sets this to the owning view model.
            /// </summary>
            public object Parent { get; set; }
            public ICommand ChangeActualValue { get; private set; }
            public ICommand ChangeNextValue { get; private set; }

            public Domain.Unit Unit => Sensor.Unit;
            public string GasName { get; private set; }
            internal Training.SensorGas Sensor { get; private set; }

            public bool IsChanging
            {
                get => _isChanging;
                set => SetValue(ref _isChanging, value);
            }

            /// <summary>
            /// Derived text with no backing field. It reaches bindings only through the extra
            /// notification in ActualValue's setter, which runs when SetValue reports a change, and
            /// ToString uses the current culture.
            /// </summary>
            public string ActualFormattedValue => ActualValue.ToString();
            public decimal ActualValue
            {
                get => _actualValue;
                set
                {
                    if (SetValue(ref _actualValue, value))
                    {
                        OnPropertyChanged(() => ActualFormattedValue);
                    }
                }
            }

            public string ActualValueDetails
            {
                get => _actualValueDetails;
                set => SetValue(ref _actualValueDetails, value);
            }

            /// <summary>
            /// Same pairing as ActualFormattedValue, for the next phase.
            /// </summary>
            public string NextFormattedValue => NextValue.ToString();
            public decimal NextValue
            {
                get => _nextValue;
                set
                {
                    if (SetValue(ref _nextValue, value))
                    {
                        OnPropertyChanged(() => NextFormattedValue);
                    }
                }
            }

            public string NextValueDetails
            {
                get => _nextValueDetails;
                set => SetValue(ref _nextValueDetails, value);
            }

            public Domain.SensorAlarm ActualAlarm
            {
                get => _actualAlarm;
                set => SetValue(ref _actualAlarm, value);
            }

            public Domain.SensorAlarm NextAlarm
            {
                get => _nextAlarm;
                set => SetValue(ref _nextAlarm, value);
            }
        }

        /// <summary>
        /// The single monitor-wide alarm row at the end of Items. UseGasMonitor passes in the
        /// monitor-alarm commands, which this class exposes as ChangeActualValue and
        /// ChangeNextValue.
        /// </summary>
        public class AlarmWrapper : ObservableBase
        {
            private Domain.GasMonitorAlarm _actualAlarm;
            private Domain.GasMonitorAlarm _nextAlarm;

            public AlarmWrapper(ICommand changeActualValue, ICommand changeNextValue)
            {
                ChangeActualValue = changeActualValue;
                ChangeNextValue = changeNextValue;
            }

            public ICommand ChangeActualValue { get; private set; }
            public ICommand ChangeNextValue { get; private set; }

            public Domain.GasMonitorAlarm ActualAlarm
            {
                get => _actualAlarm;
                set => SetValue(ref _actualAlarm, value);
            }

            public Domain.GasMonitorAlarm NextAlarm
            {
                get => _nextAlarm;
                set => SetValue(ref _nextAlarm, value);
            }
        }
    }
}
