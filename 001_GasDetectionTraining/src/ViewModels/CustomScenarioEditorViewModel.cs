/*
 * Edits a user scenario as a list of phases, each with one decimal value per gas and one device
 * alarm, and shows two adjacent phases at a time starting at _firstPhase. UseScenario must run
 * first, because it fills the per-gas value lists and the alarm list that every phase command
 * reads through _values.Values.First(). The item wrappers never write values themselves; their
 * commands raise HandleChangeGasValue or HandleChangeDeviceAlarm with an absolute phase index.
 * UpdateGasValue and UpdateDeviceAlarm write into the lists and reload the visible window through
 * LoadPhaseValues. Save copies all phases back into the scenario and raises Saved.
 */
using Xamarin.Forms;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
namespace GasDetectionTraining.ViewModels
{
    public class CustomScenarioEditorViewModel: ViewModelBase
    {
        /// <summary>
        /// Row for one sensor gas. FirstValue and SecondValue mirror the two visible phases;
        /// LoadPhaseValues pushes them in, and nothing here writes them back to the parent's lists.
        /// </summary>
        public class GasWrapper: ObservableBase
        {
            private readonly SensorGas _sensorGas;
            private decimal _firstValue;
            private decimal _secondValue;

            public CustomScenarioEditorViewModel Parent { get; private set; }

            public Gas Gas => _sensorGas.Gas;
            public string Unit => _sensorGas.Unit.LocalizedString();

            /// <summary>
            /// FirstAlarm and FirstValueDetails are derived from this value, so their change
            /// notifications are raised only when the stored value actually changed.
            /// </summary>
            public decimal FirstValue
            {
                get => _firstValue;
                set
                {
                    if (SetValue(ref _firstValue, value))
                    {
                        OnPropertyChanged(() => FirstAlarm);
                        OnPropertyChanged(() => FirstValueDetails);
                    }
                }
            }
            public decimal SecondValue
            {
                get => _secondValue;
                set
                {
                    if (SetValue(ref _secondValue, value))
                    {
                        OnPropertyChanged(() => SecondAlarm);
                        OnPropertyChanged(() => SecondValueDetails);
                    }
                }
            }

            public SensorAlarm FirstAlarm => _sensorGas.Neutral.From(_sensorGas.A1, _sensorGas.A2, FirstValue);
            public SensorAlarm SecondAlarm => _sensorGas.Neutral.From(_sensorGas.A1, _sensorGas.A2, SecondValue);

            public string FirstValueDetails => ValueDetails(FirstValue, FirstAlarm);
            public string SecondValueDetails => ValueDetails(SecondValue, SecondAlarm);

            public Command EditFirstValue { get; private set; }
            public Command EditSecondValue { get; private set; }

            public GasWrapper(CustomScenarioEditorViewModel parent, SensorGas sensorGas)
            {
                _sensorGas = sensorGas;
                Parent = parent;

                // The lambda reads parent._firstPhase when the command runs, so the raised index
                // is the phase on screen at click time; EditSecondValue adds one for the
                // right-hand column.
                EditFirstValue = new Command(() =>
                {
                    parent.HandleChangeGasValue?.Invoke(parent._firstPhase, sensorGas, FirstValue);
                });
                EditSecondValue = new Command(() =>
                {
                    parent.HandleChangeGasValue?.Invoke(parent._firstPhase + 1, sensorGas, SecondValue);
                });
            }

            /// <summary>
            /// A value equal to the gas's neutral value shows the neutral text; otherwise an alarm
            /// of None gives an empty string, and any other alarm gives its localized name.
            /// </summary>
            private string ValueDetails(decimal value, SensorAlarm alarm)
            {
                if (_sensorGas.Neutral == value)
                {
                    return Translation.GasValueEditorView_Alarm_Neutral;
                }

                return alarm == SensorAlarm.None ? string.Empty : alarm.LocalizedString();
            }
        }

        /// <summary>
        /// Device-alarm row. Like GasWrapper it only shows the two visible phases, and it hands
        /// edits to HandleChangeDeviceAlarm with the absolute phase index read at execution time.
        /// </summary>
        public class DeviceAlarmWrapper: ObservableBase
        {
            private GasMonitorAlarm _firstAlarm;
            private GasMonitorAlarm _secondAlarm;

            public CustomScenarioEditorViewModel Parent { get; private set; }
            public GasMonitorAlarm FirstAlarm { get => _firstAlarm; set => SetValue(ref _firstAlarm, value); }
            public GasMonitorAlarm SecondAlarm { get => _secondAlarm; set => SetValue(ref _secondAlarm, value); }

            public Command EditFirstAlarm { get; private set; }
            public Command EditSecondAlarm { get; private set; }

            public DeviceAlarmWrapper(CustomScenarioEditorViewModel parent)
            {
                Parent = parent;

                EditFirstAlarm = new Command(() =>
                {
                    parent.HandleChangeDeviceAlarm?.Invoke(parent._firstPhase, FirstAlarm);
                });
                EditSecondAlarm = new Command(() =>
                {
                    parent.HandleChangeDeviceAlarm?.Invoke(parent._firstPhase + 1, SecondAlarm);
                });
            }
        }

        /// <summary>
        /// Upper bound on _firstPhase for enabling ShowOrCreateNextPhase; once the visible window
        /// starts at index 10, the command is disabled.
        /// </summary>
        private static readonly int HIGHEST_LEFT_SCENARIO_INDEX = 10;
        private GasMonitor _gasMonitor;
        private Scenario _scenario;
        /// <summary>
        /// Holds one value per phase for each gas. All of these lists and _deviceAlarms stay the
        /// same length, because phases are only added or removed across all of them together.
        /// </summary>
        private IDictionary<Gas, IList<decimal>> _values = new Dictionary<Gas, IList<decimal>>();
        private IList<GasMonitorAlarm> _deviceAlarms = new List<GasMonitorAlarm>();
        /// <summary>
        /// Index of the left-hand visible phase; the right-hand phase is _firstPhase + 1 when it
        /// exists.
        /// </summary>
        private int _firstPhase;
        private IList<GasWrapper> _gasWrappers = new List<GasWrapper>();
        private string _name;
        /// <summary>
        /// Save is enabled only for a non-empty name, so its can-execute state is refreshed on
        /// every change.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (SetValue(ref _name, value))
                {
                    Save.ChangeCanExecute();
                }
            }
        }
        private string _deviceType;
        public string DeviceType { get => _deviceType; private set => SetValue(ref _deviceType, value); }
        private string _firstPhaseName;
        public string FirstPhaseName { get => _firstPhaseName; private set => SetValue(ref _firstPhaseName, value); }
        private string _secondPhaseName;
        public string SecondPhaseName { get => _secondPhaseName; private set => SetValue(ref _secondPhaseName, value); }
        private bool _hasSecondPhase;
        public bool HasSecondPhase
        {
            get { return _hasSecondPhase; }
            private set
            {
                if (SetValue(ref _hasSecondPhase, value))
                {
                    OnPropertyChanged(() => FirstPhaseColumnSpan);
                }
            }
        }
        /// <summary>
        /// Without a second phase, the first column spans both grid columns.
        /// </summary>
        public int FirstPhaseColumnSpan => HasSecondPhase ? 1 : 2;
        private ImageSource _showOrCreateNextPhaseImage;
        public ImageSource ShowOrCreateNextPhaseImage { get => _showOrCreateNextPhaseImage; private set => SetValue(ref _showOrCreateNextPhaseImage, value); }

        private ObservableCollection<ObservableBase> _items = new ObservableCollection<ObservableBase>();
        public ReadOnlyObservableCollection<ObservableBase> Items { get; private set; }

        public Command Abort { get; private set; }
        public Command Save { get; private set; }
        public Command ShowPreviousPhase { get; private set; }
        public Command ShowOrCreateNextPhase { get; private set; }
        public Command DeleteFirstPhase { get; private set; }
        public Command DeleteSecondPhase { get; private set; }

        /// <summary>
        /// Arguments are the absolute phase index, the sensor gas and its current value in that
        /// phase.
        /// </summary>
        public event Action<int, SensorGas, decimal> HandleChangeGasValue;
        public event Action<int, GasMonitorAlarm> HandleChangeDeviceAlarm;
        public event Action Aborted;
        public event Action<GasMonitor, Scenario> Saved;

        public bool CanEditorOpened = true;

        public CustomScenarioEditorViewModel() : base()
        {
            Items = new ReadOnlyObservableCollection<ObservableBase>(_items);
            // Moves the window back one phase; the command is enabled only when the window is not
            // already at phase 0.
            ShowPreviousPhase = new Command(
                () =>
                {
                    LoadPhaseValues(_firstPhase - 1);
                },
                () =>
                {
                    return _firstPhase > 0;
                }
            );
            ShowOrCreateNextPhase = new Command(
                () =>
                {
                    // Scrolls forward while the window does not yet show the last two phases.
                    // Example: with 4 phases and _firstPhase 1, 1 < 2 holds, so the window shows
                    // phases 2 and 3.
                    if (_firstPhase < _values.Values.First().Count - 2)
                    {
                        LoadPhaseValues(_firstPhase + 1);
                    }
                    else
                    {
                        // At the end, every gas list and the alarm list get a copy of their last
                        // entry, and the window jumps to the last two phases. Example: 2 phases at
                        // window 0 become 3, and the window moves to 1.
                        foreach (var values in _values.Values)
                        {
                            values.Add(values.Last());
                        }
                        _deviceAlarms.Add(_deviceAlarms.Last());
                        LoadPhaseValues(_values.Values.First().Count - 2);
                    }
                    ShowOrCreateNextPhase.ChangeCanExecute();
                },
                () =>
                {
                    return _firstPhase < HIGHEST_LEFT_SCENARIO_INDEX;
                }
            );
            Abort = new Command(() =>
            {
                Aborted?.Invoke();
            });
            // Rebuilds every phase from the lists, each with a fixed 5-second duration. Marks the
            // scenario as user-created before raising Saved.
            Save = new Command(
                () =>
                {
                    _scenario.Name = Name;
                    _scenario.Creator = Creator.User;
                    _scenario.Phases.Clear();
                    var phaseCount = _values.Values.First().Count;
                    for (var i = 0; i < phaseCount; i++)
                    {
                        _scenario.Phases.Add(new ScenarioPhase
                        {
                            Duration = TimeSpan.FromSeconds(5),
                            Values = _values.ToDictionary(
                                pair => pair.Key,
                                pair => pair.Value[i]
                            ),
                            DeviceAlarm = _deviceAlarms[i]
                        });
                    };
                    Saved?.Invoke(_gasMonitor, _scenario);
                },
                () =>
                {
                    return !string.IsNullOrEmpty(Name);
                }
            );
            // Asks for confirmation in a dialog before deleting. The phase index is evaluated when
            // the delete command runs, before the dialog is awaited. Because the async lambda is
            // an Action, callers do not wait for the result.
            var protectedRemove = new Action<int>(async phase =>
            {
                var confirmed = await Application.Current.MainPage.DisplayAlert(Translation.CustomScenarioEditor_Alert_DeletePhase_Title, Translation.CustomScenarioEditor_Alert_DeletePhase_Text, Translation.CustomScenarioEditor_Alert_DeletePhase_Ok, Translation.CustomScenarioEditor_Alert_DeletePhase_Abort);
                if (confirmed)
                {
                    RemovePhase(phase);
                }
            });
            DeleteFirstPhase = new Command(() =>
            {
                protectedRemove(_firstPhase);
            });
            DeleteSecondPhase = new Command(() =>
            {
                protectedRemove(_firstPhase + 1);
            });
        }

        /// <summary>
        /// Resets all editor state for the given monitor and scenario. It creates one GasWrapper
        /// per gas of each sensor, then the per-gas value lists and the alarm list.
        /// </summary>
        public void UseScenario(GasMonitor gasMonitor, Scenario scenario)
        {
            _gasMonitor = gasMonitor;
            _scenario = scenario;
            _values.Clear();
            _deviceAlarms.Clear();
            Name = scenario.Name;
            DeviceType = gasMonitor.Type.LocalizedString();
            _gasWrappers.Clear();
            gasMonitor.Sensors.Apply(sensor =>
            {
                sensor.Gases.Apply(gas =>
                {
                    var wrapper = new GasWrapper(this, gas);
                    _gasWrappers.Add(wrapper);
                });
            });
            if (scenario.Phases.Count > 0)
            {
                gasMonitor.Sensors.Apply(sensor =>
                {
                    sensor.Gases.Apply(gas =>
                    {
                        // Expects every existing phase to hold a value for each of the monitor's
                        // gases. Values are keyed by Gas, so sensors that report the same gas
                        // share one list.
                        _values[gas.Gas] = scenario.Phases.Select(phase => phase.Values[gas.Gas]).ToList();
                    });
                });
                scenario.Phases.Apply(phase =>
                {
                    _deviceAlarms.Add(phase.DeviceAlarm);
                });
            }
            else
            {
                // A scenario without phases starts with a single phase, set to each gas's neutral
                // value and no device alarm.
                gasMonitor.Sensors.Apply(sensor =>
                {
                    sensor.Gases.Apply(gas =>
                    {
                        _values[gas.Gas] = new List<decimal>
                        {
                            gas.Neutral
                        };
                    });
                });
                _deviceAlarms.Add(GasMonitorAlarm.None);
            }
            // Items holds the gas rows followed by one DeviceAlarmWrapper, which LoadPhaseValues
            // finds by type.
            _items.Clear();
            _gasWrappers.Apply(_items.Add);
            _items.Add(new DeviceAlarmWrapper(this));
            LoadPhaseValues(0);
            ShowPreviousPhase.ChangeCanExecute();
            ShowOrCreateNextPhase.ChangeCanExecute();
        }

        /// <summary>
        /// phase must be a valid index in the gas's list; reloading the window makes the wrappers
        /// show the new value.
        /// </summary>
        public void UpdateGasValue(int phase, Gas gas, decimal value)
        {
            _values[gas][phase] = value;
            LoadPhaseValues(_firstPhase);
        }
        public void UpdateDeviceAlarm(int phase, GasMonitorAlarm alarm)
        {
            _deviceAlarms[phase] = alarm;
            LoadPhaseValues(_firstPhase);
        }

        /// <summary>
        /// Shows phases firstPhase and firstPhase + 1, labelled from 1. Example: with 3 phases and
        /// firstPhase 1, the labels are 2 and 3, and HasSecondPhase is true since 1 &lt; 2.
        /// </summary>
        private void LoadPhaseValues(int firstPhase)
        {
            _firstPhase = firstPhase;
            FirstPhaseName = string.Format(Translation.GasMonitorTrainerView_Phase_Label, firstPhase + 1);
            SecondPhaseName = string.Format(Translation.GasMonitorTrainerView_Phase_Label, firstPhase + 2);
            HasSecondPhase = firstPhase < _values.Values.First().Count - 1;
            foreach (var gasWrapper in _items.OfType<GasWrapper>())
            {
                var values = _values[gasWrapper.Gas];
                gasWrapper.FirstValue = values[firstPhase];
                // Without a second phase, SecondValue and SecondAlarm keep whatever was loaded
                // last.
                if (HasSecondPhase)
                {
                    gasWrapper.SecondValue = values[firstPhase + 1];
                }
            }
            var deviceAlarmWrapper = _items.OfType<DeviceAlarmWrapper>().First();
            deviceAlarmWrapper.FirstAlarm = _deviceAlarms[_firstPhase];
            if (HasSecondPhase)
            {
                deviceAlarmWrapper.SecondAlarm = _deviceAlarms[_firstPhase + 1];
            }
            ShowPreviousPhase.ChangeCanExecute();
            ShowOrCreateNextPhase.ChangeCanExecute();
            // Shows the add image when only one phase exists or the window covers the last two
            // phases, which is exactly when ShowOrCreateNextPhase appends; otherwise it shows the
            // forward image.
            ShowOrCreateNextPhaseImage = _values.Values.First().Count == 1 || firstPhase == _values.Values.First().Count - 2 ? ImageSource.FromFile("add_phase.png") : ImageSource.FromFile("forward.png");
        }

        /// <summary>
        /// Deletes the phase from every list, then pulls the window back one step if it would start
        /// at the new last phase. Example: 3 phases, window at 1, delete phase 2; now 2 phases, 1
        /// equals 1, so the window becomes 0. Math.Max keeps the window at 0 or above.
        /// </summary>
        private void RemovePhase(int phase)
        {
            _deviceAlarms.RemoveAt(phase);
            _values.Apply(p => p.Value.RemoveAt(phase));
            var newFirstPhase = Math.Max(0, _firstPhase == _deviceAlarms.Count - 1 ? _firstPhase - 1 : _firstPhase);
            LoadPhaseValues(newFirstPhase);
        }
    }
}
