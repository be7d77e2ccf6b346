using System;
using System.Collections.Generic;
using System.Linq;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Xfvvm;
using GasDetectionTraining.Extensions;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    /// <summary>
    /// View model for the edit device type view.
    /// </summary>
    public class CustomDeviceEditorViewModel : ViewModelBase
    {
        private readonly ObservableCollection<SensorWrapper> _sensors = new ObservableCollection<SensorWrapper>();
        private GasMonitor _gasMonitor;
        private string _deviceName;
         
        /// <summary>
        /// Collection of sensors contained in device, where each sensor contains
        /// the gas, measurement unit and set of alarms for the gas.
        /// </summary>
        public ReadOnlyObservableCollection<SensorWrapper> Sensors { get; private set; }

        /// <summary>
        /// Gets the type of device where all editing sensors are located.
        /// </summary>
        public GasMonitorType? DeviceType
        {
            get { return _gasMonitor?.Type; }
        }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (SetValue(ref _deviceName, value))
                {
                    // Save depends on the name, so its enabled state is refreshed on every change.
                    SaveGasMonitor.ChangeCanExecute();
                }
            }
        }

        /// <summary>
        /// Occurs when the alarms level for gas need to be changed.
        /// </summary>
        public event Action<Gas, Unit, ValueDomain, SensorAlarm, decimal, decimal, bool, bool> HandleChangeAlarm;

        /// <summary>
        /// Occurs when editing is end and the hard copy of gas monitor need to be saved.
        /// </summary>
        public event Action<GasMonitor> GasMonitorSaved;

        /// <summary>
        /// Occurs when the user wants to cancel editing.
        /// </summary>
        public event Action Cancelled;

        /// <summary>
        /// Command for saving editing.
        /// </summary>
        public Command SaveGasMonitor { get; private set; }

        /// <summary>
        /// Command for cancel editing.
        /// </summary>
        public Command Cancel { get; private set; }
        
        public bool CanCustomDeviceEditorOpened = true;

        /// <summary>
        /// Initializes a new instance of <see cref="CustomDeviceEditorViewModel"/> class.
        /// </summary>
        public CustomDeviceEditorViewModel()
            : base()
        {
            Sensors = new ReadOnlyObservableCollection<SensorWrapper>(_sensors);

            SaveGasMonitor = new Command(() =>
            {
                // The edits are copied into the existing monitor, which is then handed on; the
                // same object is what callers receive.
                _gasMonitor.Name = DeviceName;
                foreach (SensorWrapper sensor in _sensors)
                {
                    // Each wrapper is matched by gas alone, so the first match wins if two sensors
                    // share a gas, and First throws if none matches.
                    SensorGas gas = _gasMonitor.Sensors
                       .SelectMany(s => s.Gases)
                       .First(g => g.Gas == sensor.Gas);

                    gas.A1 = sensor.A1;
                    gas.A2 = sensor.A2;
                    gas.IsA1Acknowledgeable = sensor.IsA1Acknowledgeable;
                    gas.IsA2Acknowledgeable = sensor.IsA2Acknowledgeable;
                }

                GasMonitorSaved?.Invoke(_gasMonitor);
            },
            () => !string.IsNullOrWhiteSpace(DeviceName) && DeviceName.Length > 0);

            Cancel = new Command(() =>
            {
                Cancelled?.Invoke();
            });
        }

        /// <summary>
        /// Uses the configuration of sensors of the device.
        /// </summary>
        /// <param name="gasMonitorType">The type of the device.</param>
        /// <param name="sensors">The collection of sensors.</param>
        public void UseConfiguration(GasMonitorType gasMonitorType, Dictionary<SensorType, Dictionary<Business.Domain.Gas, Unit>> sensors)
        {
            // A new user-created monitor is named after its class until the user renames it.
            _gasMonitor = new GasMonitor
            {
                Type = gasMonitorType,
                Creator = Creator.User,
                Name = gasMonitorType.LocalizedString(),
                Sensors = sensors
                .Select(sensor =>
                {
                    var s = new Sensor
                    {
                        DeviceType = gasMonitorType,
                        Type = sensor.Key
                    };
                    foreach (var gas in sensor.Value)
                    {
                        s.AddGas(gas.Key, gas.Value);
                    }
                    return s;
                })
                .ToList()
            };
            // The same path as an existing monitor fills the list and the name.
            UseGasMonitor(_gasMonitor);
        }

        /// <summary>
        /// Uses the gas monitor to display already created gas monitor.
        /// </summary>
        /// <param name="gasMonitor">The gas monitor.</param>
        public void UseGasMonitor(GasMonitor gasMonitor)
        {
            _gasMonitor = gasMonitor;
            _sensors.Clear();
            // Each gas of each sensor gets its own row, so one sensor with several gases shows
            // several rows.
            foreach (Sensor sensors in _gasMonitor.Sensors)
            {
                foreach (SensorGas gas in sensors.Gases)
                {
                    // The value domain is worked out per device type, sensor type, gas and unit,
                    // and is passed on to the alarm editor.
                    _sensors.Add(new SensorWrapper(this, gas.Gas, gas.Unit, Business.Domain.GasMonitorTypeExtensions.ValueDomain(gasMonitor.Type, sensors.Type, gas.Gas, gas.Unit))
                    {
                        A1 = gas.A1,
                        A2 = gas.A2,
                        IsA1Acknowledgeable = gas.IsA1Acknowledgeable,
                        IsA2Acknowledgeable = gas.IsA2Acknowledgeable
                    });
                }
            }

            // Setting the name also refreshes Save's enabled state.
            DeviceName = gasMonitor.Name;

            OnPropertyChanged(nameof(DeviceType));
        } 
        
        /// <summary>
        /// Updates the alarms information for displayed sensors collection.
        /// </summary>
        /// <param name="gas">Gas which alarms meed to be changed.</param>
        /// <param name="a1">New alarm 1 for gas.</param>
        /// <param name="a2">New alarm 2 for gas.</param>
        /// <param name="isA1Acknowledgeable">New value of acknowledgeable state for alarm 1.</param>
        /// <param name="isA2Acknowledgeable">New value of acknowledgeable state for alarm 2.</param>
        public void UpdateAlarms(Business.Domain.Gas gas, decimal a1, decimal a2, bool isA1Acknowledgeable, bool isA2Acknowledgeable)
        {
            // First throws if no row matches the gas, so the gas must come from this list.
            SensorWrapper sensor = _sensors.First(s => s.Gas == gas);
            sensor.A1 = a1;
            sensor.A2 = a2;
            sensor.IsA1Acknowledgeable = isA1Acknowledgeable;
            sensor.IsA2Acknowledgeable = isA2Acknowledgeable;
        }

        /// <summary>
        /// Wrapper for gas sensor.
        /// </summary>
        public class SensorWrapper : ObservableBase
        {
            private decimal _a1;
            private decimal _a2;
            private bool _isA1Acknowledgeable;
            private bool _isA2Acknowledgeable;

            /// <summary>
            /// Gets wrapped gas.
            /// </summary>
            public Business.Domain.Gas Gas { get; private set; }

            /// <summary>
            /// Gets wrapped measurement unit.
            /// </summary>
            public Unit Unit { get; private set; }

            /// <summary>
            /// Gets or sets value of first alarm in current measurement unit.
            /// </summary>
            public decimal A1
            {
                get { return _a1; }
                set { SetValue(ref _a1, value); }
            }

            /// <summary>
            /// Gets or sets value of second alarm in current measurement unit.
            /// </summary>
            public decimal A2
            {
                get { return _a2; }
                set { SetValue(ref _a2, value); }
            }

            /// <summary>
            /// Gets or sets value of acknowledgeable state for A1 alarm.
            /// </summary>
            public bool IsA1Acknowledgeable
            {
                get { return _isA1Acknowledgeable; }
                set { SetValue(ref _isA1Acknowledgeable, value); }
            }

            /// <summary>
            /// Gets or sets value of acknowledgeable state for A2 alarm.
            /// </summary>
            public bool IsA2Acknowledgeable
            {
                get { return _isA2Acknowledgeable; }
                set { SetValue(ref _isA2Acknowledgeable, value); }
            }

            /// <summary>
            /// Command for editing the alarm.
            /// </summary>
            public Command<SensorAlarm> EditAlarm { get; private set; }

            /// <summary>
            /// Initializes a new instance of <see cref="SensorWrapper"/> class.
            /// </summary>
            /// <param name="parent">Parent of the class.</param>
            /// <param name="gas">The wrapped gas.</param>
            /// <param name="unit">The wrapped measurement unit.</param>
            /// <param name="domain">Value domain related for the gas.</param>
            internal SensorWrapper(CustomDeviceEditorViewModel parent, Business.Domain.Gas gas, Unit unit, ValueDomain domain)
            {
                Gas = gas;
                Unit = unit;
                EditAlarm = new Command<SensorAlarm>((alarm) => {
                    // A1, A2 and the flags are read when the command runs, not when it is built,
                    // so the editor gets the latest values.
                    parent.HandleChangeAlarm?.Invoke(Gas, Unit, domain, alarm, A1, A2, IsA1Acknowledgeable, IsA2Acknowledgeable);
                });
            }
        }
    }
}
