/*
 * Shows the saved custom gas monitors and passes user actions on through events. UseGasMonitors
 * replaces the list with one wrapper per monitor. A wrapper's Select raises
 * CustomGasMonitorChosen, and its Delete removes the wrapper from the list and raises
 * CustomDeviceDeleted. CreateCustomGasMonitor raises CustomGasMonitorCreated.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class CustomDevicesViewModel : ViewModelBase
    {
        public ReadOnlyObservableCollection<CustomGasMonitorWrapper> CustomGasMonitors { get; private set; }

        /// <summary>
        /// Both events start with empty handlers, so they are invoked without a null check;
        /// CustomDeviceDeleted has no default and is invoked with ?. instead.
        /// </summary>
        public event Action CustomGasMonitorCreated = () => { };
        public event Action<GasMonitor> CustomGasMonitorChosen = a => { };

        private readonly ObservableCollection<CustomGasMonitorWrapper> _customGasMonitors
        = new ObservableCollection<CustomGasMonitorWrapper>();

        public CustomDevicesViewModel() : base(null)
        {
            CustomGasMonitors = new ReadOnlyObservableCollection<CustomGasMonitorWrapper>(_customGasMonitors);
            CreateCustomGasMonitor = new Command(
                execute: () => CustomGasMonitorCreated.Invoke());
        }

        /// <summary>
        /// Always clears the list first, so a null or omitted argument leaves it empty.
        /// </summary>
        public void UseGasMonitors(IEnumerable<GasMonitor> gasMonitors = null)
        {
            _customGasMonitors.Clear();

            if (gasMonitors != null)
            {
                gasMonitors.Apply(monitor =>
                {
                    _customGasMonitors.Add(new CustomGasMonitorWrapper(this, monitor));
                });
            }
        }

        public event Action<GasMonitor> CustomDeviceDeleted;

        public class CustomGasMonitorWrapper : ObservableBase
        {
            internal CustomGasMonitorWrapper(CustomDevicesViewModel parent, GasMonitor monitor)
            {
                Name = monitor.Name;
                Details = monitor.MeasuredGasesDescription();
                Select = new Command(execute: () => parent.CustomGasMonitorChosen.Invoke(monitor));
                Delete = new Command(execute: () =>
                {
                    // The wrapper leaves the list before handlers run, so subscribers already see
                    // the updated list.
                    parent._customGasMonitors.Remove(this);
                    parent.CustomDeviceDeleted?.Invoke(monitor);
                });
            }

            public string Name { get; private set; }

            public string Details { get; private set; }

            public ICommand Select { get; private set; }

            public Command Delete { get; private set; }
        }

        public ICommand CreateCustomGasMonitor { get; private set; }
    }
}
