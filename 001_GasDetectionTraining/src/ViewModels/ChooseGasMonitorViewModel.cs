/*
 * Sorts gas monitors into two groups by creator: monitors with Creator.Galrodor form the provided
 * group and all others form the custom group. The custom group is listed first, and an empty group
 * is left out. Each wrapper's Select command can run only while _notUsed is true. Selecting
 * disables every wrapper's command, to block a second press, and then raises GasMonitorChosen.
 * GasMonitorConsumed enables them all again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;

using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class ChooseGasMonitorViewModel : ViewModelBase
    {
        public ChooseGasMonitorViewModel() : base(null)
        {
            GasMonitors = new ReadOnlyObservableCollection<GasMonitorGroup>(_gasMonitors);
            trainerChosen = false;
        }

        public bool trainerChosen { get; set; }

        public ReadOnlyObservableCollection<GasMonitorGroup> GasMonitors { get; private set; }

        /// <summary>
        /// Has no default handler and is raised from Select, so a subscriber must be attached
        /// before any selection.
        /// </summary>
        public event Action<GasMonitor> GasMonitorChosen;

        /// <summary>
        /// The group objects are reused, so all three collections are cleared before regrouping;
        /// otherwise repeated calls would stack wrappers.
        /// </summary>
        public void UseGasMonitors(System.Collections.Generic.IEnumerable<GasMonitor> gasMonitors)
        {
            _gasMonitors.Clear();
            _providedGasMonitors.Clear();
            _customGasMonitors.Clear();
            gasMonitors.Apply(monitor => (monitor.Creator == Creator.Galrodor ? _providedGasMonitors : _customGasMonitors).Add(new GasMonitorWrapper(this, monitor)));
            if (_customGasMonitors.Count > 0) _gasMonitors.Add(_customGasMonitors);
            if (_providedGasMonitors.Count > 0) _gasMonitors.Add(_providedGasMonitors);
        }

        /// <summary>
        /// Turns selection back on and refreshes every Select command, so the view re-reads
        /// CanExecute and enables the buttons.
        /// </summary>
        public void GasMonitorConsumed()
        {
            _notUsed = true;
            _gasMonitors.SelectMany(g => g).Apply(w => w.Select.ChangeCanExecute());
        }

        private readonly GasMonitorGroup _providedGasMonitors = new GasMonitorGroup(Translation.ChooseGasMonitor_Label_Galrodor);

        private readonly GasMonitorGroup _customGasMonitors = new GasMonitorGroup(Translation.ChooseGasMonitor_Label_Custom);

        private readonly ObservableCollection<GasMonitorGroup> _gasMonitors = new ObservableCollection<GasMonitorGroup>();

        /// <summary>
        /// Shared by every wrapper's CanExecute: true allows selection, false blocks it.
        /// </summary>
        private bool _notUsed = true;

        public class GasMonitorGroup : ObservableCollection<GasMonitorWrapper>
        {
            public string GroupName { get; private set; }

            internal GasMonitorGroup(string name)
            {
                GroupName = name;
            }
        }

        public class GasMonitorWrapper
        {
            internal GasMonitorWrapper(ChooseGasMonitorViewModel parent, GasMonitor monitor)
            {
                Name = monitor.Name;
                Details = monitor.MeasuredGasesDescription();
                // Disabling comes before the event is raised, so the buttons are already off while
                // the chosen handler runs.
                Select = new Command(() => {
                    parent._notUsed = false;    // prevent double-press on select
                    parent._gasMonitors.SelectMany(g => g).Apply(w => w.Select.ChangeCanExecute());
                    parent?.GasMonitorChosen(monitor);
                }, () => parent._notUsed);
            }

            public string Name { get; private set; }

            public string Details { get; private set; }

            public Command Select { get; private set; }
        }
    }
}
