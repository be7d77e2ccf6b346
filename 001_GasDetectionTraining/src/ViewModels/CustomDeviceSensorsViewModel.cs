/*
 * Lets the user pick sensors and gases for a custom gas monitor of one device type, then reports
 * the choice. UseGasMonitorType sets the shared _deviceType and fills the list. Most types get one
 * wrapper per gas; Pac8500 gets one wrapper per sensor. Each wrapper's Select command flips
 * IsChosen and calls back UpdateSelectionPossibilities, which applies the limits for that device
 * type to the wrappers not yet chosen. SendChosenSensors is enabled while any wrapper is chosen.
 * It raises SensorsChosen with the device type and a map from sensor type to chosen gases, so
 * UseGasMonitorType must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.BusinessIntelligence;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class CustomDeviceSensorsViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by UseGasMonitorType; it picks the list builder, the selection rules and the
        /// result shape used later.
        /// </summary>
        private GasMonitorType _deviceType;

        public ReadOnlyObservableCollection<ICustomDeviceSensorWrapper> DeviceSensors { get; private set; }

        public event Action<GasMonitorType, Dictionary<SensorType, List<Gas>>> SensorsChosen;

        public Command SendChosenSensors { get; private set; }

        /// <summary>
        /// Only this class adds to or clears this collection; views see it through the read-only
        /// DeviceSensors wrapper.
        /// </summary>
        private readonly ObservableCollection<ICustomDeviceSensorWrapper> _deviceSensors = new ObservableCollection<ICustomDeviceSensorWrapper>();
        public bool CanDeviceSensorsOpened = true;

        public CustomDeviceSensorsViewModel(IViewTracking viewTracking = null) : base(viewTracking)
        {
            DeviceSensors = new ReadOnlyObservableCollection<ICustomDeviceSensorWrapper>(_deviceSensors);
            // The can-execute check is read again only when ChangeCanExecute is called, which
            // UseGasMonitorType and UpdateSelectionPossibilities both do.
            SendChosenSensors = new Command(() => SensorsChosen?.Invoke(_deviceType, CreateSensorListForAnyDevice(_deviceType)),
                                            () => _deviceSensors.Any(w => w.IsChosen));
        }

        /// <summary>
        /// For Pac8500 only the first chosen wrapper counts, and its sensor is returned with all of
        /// its gases. First throws if nothing is chosen, so this path relies on the command's
        /// can-execute condition.
        /// </summary>
        private Dictionary<SensorType, List<Gas>> CreateSensorListForAnyDevice(GasMonitorType type)
        {
            if (type == GasMonitorType.Pac8500)
            {
                var chosenSensor = _deviceSensors.First(w => w.IsChosen) as CustomPac8500SensorWrapper;
                if (chosenSensor != null)
                {
                    return new Dictionary<SensorType, List<Gas>> { { chosenSensor.SensorType, chosenSensor.Gases.ToList() } };
                }
                throw new NotSupportedException();
            }
            // Groups the chosen wrappers by sensor type. For example, chosen (S1, G1), (S1, G2)
            // and (S2, G3) give {S1: [G1, G2], S2: [G3]}.
            return _deviceSensors.Where(w => w.IsChosen)
                                 .GroupBy(w => w.SensorType, w => w.Gas)
                                 .ToDictionary(g => g.Key, g => g.ToList());
        }


        /// <summary>
        /// Any earlier choices are dropped. New wrappers start with CanBeChosen true because
        /// UpdateSelectionPossibilities is not called here, and ChangeCanExecute disables sending
        /// because nothing is chosen yet.
        /// </summary>
        public void UseGasMonitorType(GasMonitorType monitorType)
        {
            _deviceType = monitorType;
            _deviceSensors.Clear();
            List<ICustomDeviceSensorWrapper> result;
            if (_deviceType == GasMonitorType.Pac8500)
            {
                result = CreateSortedGasesListForPac8500();
            }
            else
            {
                result = CreateSortedGasesList(monitorType);
            }

            result.Apply(_deviceSensors.Add);
            SendChosenSensors.ChangeCanExecute();
        }

        private List<ICustomDeviceSensorWrapper> CreateSortedGasesListForPac8500()
        {

            var result = new List<CustomPac8500SensorWrapper>();
            // One wrapper per supported sensor, holding all of that sensor's gases, so choosing it
            // picks the whole sensor.
            foreach (var sensor in GasMonitorTypeExtensions.SupportedSensors(GasMonitorType.Pac8500))
            {
                var gasesPerSensor = GasMonitorTypeExtensions.SupportedGases(GasMonitorType.Pac8500, sensor);
                var wrapper = new CustomPac8500SensorWrapper(this, sensor, gasesPerSensor);
                result.Add(wrapper);
            }
            // The Cast is needed because List<CustomPac8500SensorWrapper> does not convert to
            // List<ICustomDeviceSensorWrapper>.
            return result.Cast<ICustomDeviceSensorWrapper>().ToList();
        }

        private List<ICustomDeviceSensorWrapper> CreateSortedGasesList(GasMonitorType monitorType)
        {
            // Keyed by gas, so each gas appears once even when several sensors support it.
            var result = new Dictionary<Gas, ICustomDeviceSensorWrapper>();
            var supportedSensors = GasMonitorTypeExtensions.SupportedSensors(monitorType);
            foreach (var supportedSensor in supportedSensors)
            {
                var supportedGases = GasMonitorTypeExtensions.SupportedGases(monitorType, supportedSensor);
                foreach (var supportedGas in supportedGases.Keys)
                {
                    // A gas already seen keeps its earlier sensor unless the current sensor
                    // supports more than one gas, in which case the current sensor replaces it. If
                    // S1 supports only G and S2 supports G and H, G ends up on S2. In the reverse
                    // order, G stays on S1.
                    if (!result.ContainsKey(supportedGas) || supportedGases.Count > 1)
                    {
                        result[supportedGas] = new CustomDeviceSensorWrapper(this, supportedSensor, supportedGas, supportedGases[supportedGas].Keys);
                    }
                }
            }

            var resultList = result.Values.ToList();

            // Names are compared with "-HC" and "-LC" removed, so these variants sort beside their
            // base name, and the full name breaks ties. For example, "X-HC", "X" and "X-LC" all
            // compare as "X" and are then ordered by their full names in the current culture.
            resultList.Sort((a, b) =>
            {
                string first = a.Name.Replace("-HC", "").Replace("-LC", "");
                string second = b.Name.Replace("-HC", "");
                second = second.Replace("-LC", "");
                int firstComparunation = String.Compare(first, second, StringComparison.CurrentCulture);
                return firstComparunation == 0 ? String.Compare(a.Name, b.Name, StringComparison.CurrentCulture) : firstComparunation;
            });

            return resultList.ToList();
        }

        /// <summary>
        /// Only wrappers that are not chosen get a new CanBeChosen value. Chosen wrappers keep the
        /// true value they needed to be selected, so they can still be deselected.
        /// </summary>
        internal void UpdateSelectionPossibilities()
        {
            // Counts distinct sensor types in use for the slot rule. With 2 slots and chosen gases
            // on S1 and S2, hasRemainingSlots is false.
            var distinctSensors = _deviceSensors.Where(w => w.IsChosen).Select(w => w.SensorType).Distinct().ToList();
            bool hasRemainingSlots = _deviceType.NumberOfSensorSlots() > distinctSensors.Count;
            bool isCh4Chosen = _deviceSensors.Any(w => w.IsChosen && w.Gas.IsCh4());
            int exGasCount = _deviceSensors.Count(w => w.IsChosen && w.Gas.IsEx());

            // On Xam7000 a wrapper is selectable if it is not a second CH4 gas, if it is not a
            // third Ex gas, and if fewer than five gases are chosen.
            if (_deviceType == GasMonitorType.Xam7000)
            {
                // HUXAM7000 unterstŸtzt maximal 5 Gase!
                int gasCount = _deviceSensors.Count(w => w.IsChosen);

                _deviceSensors.Where(w => !w.IsChosen)
                              .Apply(w =>
                    {
                        // Nur ein CH4-Gas ist erlaubt, wenn CH4-Gas (und natŸrlich nur dann) ausgewŠhlt ist
                        bool canBeChosenConcretion1 = !isCh4Chosen || !w.Gas.IsCh4();
                        bool canBeChosenConcretion2 = exGasCount < 2 || !w.Gas.IsEx();
                        bool canBeChosenConcretion3 = gasCount < 5;
                        w.CanBeChosen = canBeChosenConcretion1 & canBeChosenConcretion2 & canBeChosenConcretion3;

                    });
            }
            else if (_deviceType == GasMonitorType.Xam3500)
            {
                // Der XAM3500unterstŸtzt maximal 4 Gase!
                int gasCount = _deviceSensors.Count(w => w.IsChosen);
                // On Xam3500, CH4 and Ex wrappers are both blocked once any Ex gas is chosen.
                // Other gases stay open while fewer than four gases in total are chosen.
                bool isExGasChoosen = _deviceSensors.Any(w => w.IsChosen && w.Gas.IsEx());

                _deviceSensors.Where(w => !w.IsChosen)
                              .Apply(w =>
                    {
                        // Nur ein Ex-Gas ist erlaubt
                        if (w.Gas.IsCh4())
                        {
                            w.CanBeChosen = !isExGasChoosen;
                        }
                        else if (w.Gas.IsEx())
                        {
                            w.CanBeChosen = !isExGasChoosen;
                        }
                        else
                        {
                            // Max 4 Gas
                            w.CanBeChosen = gasCount < 4;
                        }
                    });
            }
            else if (_deviceType == GasMonitorType.Xam8000)
            {
                // Der XAM8000 unterstŸtzt maximal 5 Gase!
                int gasCount = _deviceSensors.Count(w => w.IsChosen && !w.Gas.IsPid() && !w.Gas.IsEx());
                // On Xam8000, PID and Ex are each limited to one. The five-gas cap counts only
                // gases that are neither PID nor Ex.
                bool isPidChoosen = _deviceSensors.Any(w => w.IsChosen && w.Gas.IsPid());
                bool isExGasChoosen = _deviceSensors.Any(w => w.IsChosen && w.Gas.IsEx());

                _deviceSensors.Where(w => !w.IsChosen)
                              .Apply(w =>
                    {
                        // Pid-Gas hat Vorrang gegenŸber normalen Gasen
                        if (w.Gas.IsPid())
                        {
                            w.CanBeChosen = !isPidChoosen;
                        }
                        else if (w.Gas.IsEx())
                        {
                            w.CanBeChosen = !isExGasChoosen;
                        }
                        else
                        {
                            // Max 5 Gase
                            w.CanBeChosen = gasCount < 5;
                        }
                    });
            }
            else
            {
                _deviceSensors.Where(w => !w.IsChosen)
                              .Apply(w =>
                    {
                        // Nur ein CH4-Gas ist erlaubt, wenn CH4-Gas (und natŸrlich nur dann) ausgewŠhlt ist
                        bool canBeChosenConcretion1 = !isCh4Chosen || !w.Gas.IsCh4();
                        // Nur ein EX-Gas ist erlaubt
                        bool canBeChosenConcretion2 = exGasCount == 0 || !w.Gas.IsEx();

                        // A wrapper needs a free slot, or it must belong to a sensor that already
                        // has a chosen gas. With no free slots, only gases of S1 or S2 stay open.
                        bool canBeChosenConcretion3 = (hasRemainingSlots || distinctSensors.Contains(w.SensorType));
                        w.CanBeChosen = canBeChosenConcretion1 & canBeChosenConcretion2 & canBeChosenConcretion3;

                    });
            }

            // Refreshes the send button, since the number of chosen wrappers may have gone to or
            // from zero.
            SendChosenSensors.ChangeCanExecute();
        }



        /// <summary>
        /// Shared base for both wrapper kinds. Select is enabled only while CanBeChosen is true.
        /// </summary>
        public class CustomDeviceSensorWrapperBase : ObservableBase, ICustomDeviceSensorWrapper
        {
            public SensorType SensorType { get; internal set; }

            public Gas Gas { get; internal set; }

            public CustomDeviceSensorWrapperBase(CustomDeviceSensorsViewModel parent)
            {
                Select = new Command(() =>
                    {
                        // IsChosen is flipped before the recount so that the counts in
                        // UpdateSelectionPossibilities include this change.
                        IsChosen = !IsChosen;
                        parent.UpdateSelectionPossibilities();
                    },
                    () => CanBeChosen
                    );
            }

            public string Name { get; internal set; }

            public string Details { get; internal set; }

            public Command Select { get; internal set; }

            private bool _chosen;

            public bool IsChosen
            {
                get => _chosen;
                set => SetValue(ref _chosen, value);
            }

            private bool _canBeChosen = true;

            public bool CanBeChosen
            {
                get => _canBeChosen;
                set
                {
                    // ChangeCanExecute runs only when SetValue reports a change, which updates
                    // this wrapper's Select enabled state.
                    if (SetValue(ref _canBeChosen, value))
                    {
                        Select.ChangeCanExecute();
                    }
                }
            }
        }

        public class CustomDeviceSensorWrapper : CustomDeviceSensorWrapperBase
        {
            /// <summary>
            /// Name is the localized gas name. Details joins the localized units with the
            /// translated separator.
            /// </summary>
            internal CustomDeviceSensorWrapper(CustomDeviceSensorsViewModel parent, SensorType sensorType, Gas gas, IEnumerable<Unit> units) : base(parent)
            {
                SensorType = sensorType;
                Gas = gas;
                Name = gas.LocalizedString();
                Details = String.Join(Translation.CustomDeviceSensors_Label_Units_Separator, units.Select(u => u.LocalizedString()));
            }
        }

        public class CustomPac8500SensorWrapper : CustomDeviceSensorWrapperBase
        {
            public IEnumerable<Gas> Gases { get; private set; }

            public CustomPac8500SensorWrapper(CustomDeviceSensorsViewModel parent, SensorType sensor, IDictionary<Gas, IDictionary<Unit, ValueDomain>> gases) : base(parent)
            {
                SensorType = sensor;
                // Every Pac8500 wrapper reports CO as its Gas; the real gases are kept in Gases.
                Gas = Gas.CO;
                Gases = gases.Keys;

                var gasNames = gases.Keys.Select(gas => gas.LocalizedString());
                Name = String.Join(", ", gasNames);

                // Takes the first unit of each gas; First throws if a gas has no units.
                var units = gases.Values.Select(v => v.First().Key);
                Details = String.Join(Translation.CustomDeviceSensors_Label_Units_Separator, units.Select(u => u.LocalizedString()));
            }
        }

        public interface ICustomDeviceSensorWrapper
        {
            SensorType SensorType { get; }
            Gas Gas { get; }
            string Name { get; }
            string Details { get; }
            Command Select { get; }
            bool IsChosen { get; set; }
            bool CanBeChosen { get; set; }
        }
    }
}
