using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    using GasDetectionTraining.Business.Domain;
    using GasDetectionTraining.Business.Training;
    using GasDetectionTraining.Extensions;
    using GasDetectionTraining.Resources.Translations;

    using GasDetectionTraining.Xfvvm;
    /// <summary>
    /// Splits gas monitors into a custom group and a provided group and forwards the user's pick
    /// through GasMonitorChosen.
    /// </summary>
    public class CustomScenarioDevicesViewModel : ViewModelBase
    {
        /******************** Gas monitor groups ********************/

        private readonly GasMonitorGroup _providedGasMonitors = new GasMonitorGroup(Translation.CustomScenarioDevices_Label_Galrodor);

        /// <summary>
        /// Both groups live as long as the view model. UseGasMonitors clears and refills them
        /// rather than replacing them, so bindings to each group stay valid.
        /// </summary>
        private readonly GasMonitorGroup _customGasMonitors = new GasMonitorGroup(Translation.CustomScenarioDevices_Label_Custom);

        // 2 groups: Custom devices + provided devices
        private readonly ObservableCollection<GasMonitorGroup> _gasMonitors = new ObservableCollection<GasMonitorGroup>();

        /// <summary>
        /// Exposed read-only so views cannot add or remove groups. It stays bound to _gasMonitors,
        /// which is never replaced.
        /// </summary>
        public ReadOnlyObservableCollection<GasMonitorGroup> GasMonitors { get; private set; }

        /******************** Event ********************/

        /// <summary>
        /// Instance of gas monitor chosen, now you can set unit for each of it's sensors.
        /// </summary>
        public event System.Action<GasDetectionTraining.Business.Training.GasMonitor> GasMonitorChosen;

        /******************** Constructors ********************/
        public CustomScenarioDevicesViewModel() : base(null)
        {
            // ReSharper disable once RedundantArgumentDefaultValue
            // Prevent modification
            GasMonitors = new ReadOnlyObservableCollection<GasMonitorGroup>(_gasMonitors);
        }


        /******************** Methods that supplies data ********************/

        /// <summary>
        /// Give this view model a list of instances of monitors to deal with.
        /// </summary>
        /// <param name="gasMonitors">Gas monitors.</param>
        public void UseGasMonitors(System.Collections.Generic.IEnumerable<Business.Training.GasMonitor> gasMonitors)
        {
            // Reset
            _gasMonitors.Clear();
            // The group objects are reused, so their old entries must be removed before the
            // refill, or repeated calls would duplicate monitors.
            _providedGasMonitors.Clear();
            _customGasMonitors.Clear();

            // Any creator other than ProvidedByGda goes into the custom group.
            gasMonitors.Apply(monitor =>
            {
                (monitor.Creator == Creator.Galrodor ? _providedGasMonitors : _customGasMonitors).Add(new GasMonitorWrapper(this, monitor));
            });

            // Don't add empty groups
            if (_customGasMonitors.Count > 0)
            {
                // The custom group is added first, so it shows above the provided one. An empty
                // group is skipped so no header appears without items.
                _gasMonitors.Add(_customGasMonitors);
            }

            if (_providedGasMonitors.Count > 0)
            {
                // With no monitors at all, GasMonitors stays empty.
                _gasMonitors.Add(_providedGasMonitors);
            }
        }


        /******************** Nested classes ********************/

        /// <summary>
        /// Groups GasMonitorWrapper by creator (Only 2 types "Provided" and "Custom").
        /// </summary>
        /// <seealso cref="System.Collections.ObjectModel.ObservableCollection{GasDetectionTraining.ViewModels.CustomScenarioDevicesViewModel.GasMonitorWrapper}" />
        public class GasMonitorGroup : ObservableCollection<GasMonitorWrapper>
        {
            /// <summary>
            /// Gets the name of the group.
            /// Two groups: "Provided" and "Custom".
            /// </summary>
            /// <value>
            /// The name of the group.
            /// </value>
            public string GroupName { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="GasMonitorGroup"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            internal GasMonitorGroup(string name)
            {
                // The name comes from translations and is fixed for the lifetime of the group.
                GroupName = name;
            }
        }

        /// <summary>
        /// Wrap a GasMonitor and inform the watching view model
        /// when the gas monitor is selected.
        /// </summary>
        public class GasMonitorWrapper
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="GasMonitorWrapper"/> class.
            /// </summary>
            /// <param name="parent">Parent view model which we need to call method.</param>
            /// <param name="gasMonitor">The gas monitor.</param>
            internal GasMonitorWrapper(CustomScenarioDevicesViewModel parent, GasDetectionTraining.Business.Training.GasMonitor gasMonitor)
            {
                // Name and Details are read once, when the wrapper is created. Later changes to
                // the monitor do not show until UseGasMonitors runs again.
                Name = gasMonitor.Name;
                // Text that describes the measured gases, shown under the name.
                Details = gasMonitor.MeasuredGasesDescription();

                // Raises the parent's event with the wrapped monitor itself, so no lookup by name
                // is needed.
                Select = new Command(() =>
                {
                    // In case a watcher isn't registered (observable or anything).
                    parent.GasMonitorChosen?.Invoke(gasMonitor);
                });
            }

            /// <summary>
            /// Gas monitor name. Display it.
            /// </summary>
            /// <value>
            /// The name.
            /// </value>
            public string Name { get; private set; }

            /// <summary>
            /// Gas monitor details. Display it.
            /// </summary>
            /// <value>
            /// The details.
            /// </value>
            public string Details { get; private set; }

            /// <summary>
            /// Gets the command to select a instance of gas monitor.
            /// </summary>
            /// <value>
            /// The select.
            /// </value>
            public Command Select { get; private set; }
        }
    }
}
