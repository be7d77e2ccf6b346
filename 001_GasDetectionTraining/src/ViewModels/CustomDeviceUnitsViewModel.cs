using System.Collections.ObjectModel;
using System.Linq;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Extensions;
using Xamarin.Forms;

using GasDetectionTraining.Xfvvm;

namespace GasDetectionTraining.ViewModels
{
    /// <summary>
    /// Lists only the gases whose device supports more than one unit, lets the user pick one unit
    /// for each, and raises UnitsChosen with a unit for every gas of every sensor.
    /// </summary>
    public class CustomDeviceUnitsViewModel: ViewModelBase
    {
        private GasMonitorType _deviceType;

        /// <summary>
        /// Keeps the full sensor map, including gases with a single unit, so the final
        /// configuration covers every gas and not only those shown to the user.
        /// </summary>
        private System.Collections.Generic.Dictionary<SensorType, System.Collections.Generic.List<Gas>> _sensors;

        /******************** Gas groups ********************/

        private ObservableCollection<CustomDeviceUnitsGroup> _gasGroups = new ObservableCollection<CustomDeviceUnitsGroup>();

        // ReSharper disable once InconsistentNaming
        public ReadOnlyObservableCollection<CustomDeviceUnitsGroup> GasGroups { get; private set; }

        /******************** Event ********************/

        /// <summary>
        /// Event is called, when the user has chosen the units.
        /// </summary>
        public event System.Action<GasMonitorType, System.Collections.Generic.Dictionary<SensorType, System.Collections.Generic.Dictionary<Gas, Unit>>> UnitsChosen;

        /******************** Command ********************/

        /// <summary>
        /// Send the chosen units
        /// </summary>
        public Command SendChosenUnits { get; private set; }

        /******************** UI ********************/

        public bool CanCustomDeviceUnitsOpened = true;


        /// <summary>
        /// Base gets null. SendChosenUnits reads _deviceType and _sensors, so it must not run
        /// before UseDeviceSensors has been called.
        /// </summary>
        public CustomDeviceUnitsViewModel() : base(null)
        {
            // ReSharper disable once RedundantArgumentDefaultValue
            // Prevent modification
            GasGroups = new ReadOnlyObservableCollection<CustomDeviceUnitsGroup>(_gasGroups);

            // Commands
            SendChosenUnits = new Command(() => UnitsChosen?.Invoke(_deviceType, CreateUnitConfiguration()));
        }

        /// <summary>
        /// Give this view model a device and its supported gases, and we will create all
        /// the view model shells needed for the unit selection view
        /// </summary>
        /// <param name="gasMonitor"></param>
        /// <param name="sensors">Supported sensors and their gases</param>
        public System.Collections.Generic.Dictionary<SensorType, System.Collections.Generic.Dictionary<Gas, Unit>> UseDeviceSensors(GasMonitorType gasMonitor, System.Collections.Generic.Dictionary<SensorType, System.Collections.Generic.List<Gas>> sensors)
        {
            // Clear
            _gasGroups = new ObservableCollection<CustomDeviceUnitsGroup>();
            // A new read-only wrapper is made because _gasGroups was replaced; a binding made
            // earlier is told of it.
            GasGroups = new ReadOnlyObservableCollection<CustomDeviceUnitsGroup>(_gasGroups);
            OnPropertyChanged(nameof(GasGroups));

            _deviceType = gasMonitor;
            // Remember
            _sensors = sensors;

            // A gas listed under two sensors gets two groups, each matched by sensor and gas.
            foreach (var sensor in sensors)
            foreach (var gas in sensor.Value)
            {
                // Units come from the device type per sensor and gas. Zero units makes First() in
                // CreateUnitConfiguration throw, because no group exists to supply a choice.
                var units = gasMonitor.SupportedUnits(sensor.Key, gas).ToList();

                // Is user input needed to select a unit?
                if (units.Count > 1)
                {
                    _gasGroups.Add(new CustomDeviceUnitsGroup(sensor.Key, gas, units));
                }
            }

            // No user choice for some Gas / Unit selection
            // Create configuration from supported units
            return _gasGroups.Count > 0 ? null : CreateUnitConfiguration();
        }

        /// <summary>
        /// Create a Gas:Unit dictionary from chosen (or default) units
        /// </summary>
        private System.Collections.Generic.Dictionary<SensorType, System.Collections.Generic.Dictionary<Gas, Unit>> CreateUnitConfiguration()
        {
           // Every gas maps to the chosen unit of its group, or else to the first supported unit.
           // For example, a gas with units [PPM, LEL] and PPM chosen gives PPM, and a gas with
           // only [Vol] gives Vol.
           return _sensors.ToDictionary(
                s => s.Key,
                s => s.Value.ToDictionary(
                                    g => g,             // Gas
                                    g =>                // Unit
                                    {
                                        // Reads the public GasGroups, so it sees the groups
                                        // rebuilt by the latest UseDeviceSensors call.
                                        var group = GasGroups.FirstOrDefault(grp => grp.Sensor == s.Key && grp.Gas == g);
                                        // Exactly one wrapper per group is normally chosen, but
                                        // FirstOrDefault also tolerates a group with none chosen.
                                        var unitWrapper = group?.FirstOrDefault(grp => grp.IsChosen);
                                        // Unit == null: There is only one unit supported, let's use it
                                        return (unitWrapper == null ? _deviceType.SupportedUnits(s.Key, g).First() : unitWrapper.Unit);
                                    }
                                )
            );
        }


        /******************** Nested classes ********************/

        /// <summary>
        /// Grouping by gas requiring user to select a unit
        /// </summary>
        /// <seealso cref="System.Collections.ObjectModel.ObservableCollection{GasDetectionTraining.ViewModels.CustomDeviceUnitsViewModel.CustomDeviceUnitWrapper}" />
        public class CustomDeviceUnitsGroup : ObservableCollection<CustomDeviceUnitWrapper>
        {
            /// <summary>
            /// Gets the gas.
            /// </summary>
            /// <value>
            /// The gas.
            /// </value>
            internal Gas Gas { get; private set; }

            /// <summary>
            /// Gets the sensor that measures the gas.
            /// </summary>
            internal SensorType Sensor { get; private set; }

            /// <summary>
            /// Gets the name of the group.
            /// </summary>
            /// <value>
            /// The name of the group.
            /// </value>
            public string GroupName => Gas.LocalizedString();

            /// <summary>
            /// Initializes a new instance of the <see cref="CustomDeviceUnitsGroup"/> class.
            /// All wrappers for subsequent selection by the user
            /// </summary>
            /// <param name="sensor">The sensor.</param>
            /// <param name="gas">The gas.</param>
            /// <param name="units">The units.</param>
            internal CustomDeviceUnitsGroup(SensorType sensor, Gas gas, System.Collections.Generic.IEnumerable<Unit> units)
            {
                // Gas must be set before the wrappers are added, because GroupName and
                // CreateUnitConfiguration rely on it.
                Gas = gas;
                Sensor = sensor;

                // Wrappers are added in the order of the given units, so with no LEL present the
                // first supported unit becomes the default.
                units.Apply(unit => Add(new CustomDeviceUnitWrapper(this, unit)));

                // Set the units that are LEL to chosen
                var lelSet = false;

                // Every LEL wrapper is marked. If units contained LEL twice, both would be chosen
                // until the user selects.
                foreach (var wrapper in this)
                {
                    if (wrapper.Unit != Unit.LEL)
                    {
                        continue;
                    }

                    wrapper.IsChosen = true;
                    lelSet = true;
                }

                // Otherwise set the first unit to chosen
                if (!lelSet)
                {
                    // The index throws on an empty units list, but the caller only builds groups
                    // with more than one unit.
                    this[0].IsChosen = true;
                }
            }
        }

        /// <summary>
        /// Wrapper around a Unit, exposing view model properties
        /// like IsChosen and an action/command for making a Unit the current one
        /// </summary>
        /// <seealso cref="GasDetectionTraining.Xfvvm.ObservableBase" />
        public class CustomDeviceUnitWrapper : Xfvvm.ObservableBase
        {
            private bool _chosen;

            /// <summary>
            /// Gets the unit.
            /// </summary>
            /// <value>
            /// The unit.
            /// </value>
            internal Unit Unit { get; private set; }

            /// <summary>
            /// Display text. Unit is set in the constructor and never changes, so no change
            /// notification is needed.
            /// </summary>
            public string Name => Unit.LocalizedString();

            /// <summary>
            /// Gets or sets a value indicating whether this instance is chosen.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance is chosen; otherwise, <c>false</c>.
            /// </value>
            public bool IsChosen
            {
                get => _chosen;

                // SetValue notifies the view, which updates the radio-style selection when Select
                // changes other wrappers.
                set => SetValue(ref _chosen, value);
            }

            /// <summary>
            /// Gets the select.
            /// </summary>
            /// <value>
            /// The select.
            /// </value>
            public Command Select { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="CustomDeviceUnitWrapper"/> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="unit">The unit.</param>
            internal CustomDeviceUnitWrapper(CustomDeviceUnitsGroup parent, Unit unit)
            {
                Unit = unit;

                // The wrapper captures its parent group so selecting one unit can clear its
                // siblings. Comparing by Unit makes duplicate units select together.
                Select = new Command(() =>
                {
                    // Make all chosen = false, and then set the 
                    // wrapper equal to that unit to specifically be the only one chosen
                    parent.Apply(w => w.IsChosen = w.Unit == unit);
                });
            }
        }
    }
}
