/*
 * Lists gas monitors for picking one as a demo. Each monitor is wrapped with its name, its
 * measured-gas description and a Choose command that raises DemoGasMonitorChosen with that
 * monitor. UseGasMonitors replaces the whole list, and the view sees it through a read-only
 * observable wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;

using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class ChooseDemoGasMonitorViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing list for DemoGasMonitors; because the read-only wrapper passes on its change
        /// notifications, the view follows every change.
        /// </summary>
        private readonly ObservableCollection<GasMonitorWrapper> _demoGasMonitors = new ObservableCollection<GasMonitorWrapper>();

        public ChooseDemoGasMonitorViewModel() : base(null)
        {
            DemoGasMonitors = new ReadOnlyObservableCollection<GasMonitorWrapper>(_demoGasMonitors);
            demoChosen = false;
        }

        public ReadOnlyObservableCollection<GasMonitorWrapper> DemoGasMonitors { get; private set; }

        public bool demoChosen { get; set; }

        /// <summary>
        /// Clears first, so repeated calls replace the list instead of adding to it.
        /// </summary>
        public void UseGasMonitors(System.Collections.Generic.IEnumerable<GasMonitor> gasMonitors)
        {
            _demoGasMonitors.Clear();
            gasMonitors.Apply(gasMonitor => _demoGasMonitors.Add(new GasMonitorWrapper(this, gasMonitor)));
        }

        /// <summary>
        /// The empty default handler lets Choose raise the event even when nobody has subscribed.
        /// </summary>
        public event Action<GasMonitor> DemoGasMonitorChosen = (a) => { };

        public class GasMonitorWrapper
        {
            public GasMonitorWrapper(ChooseDemoGasMonitorViewModel parent, GasMonitor gasMonitor)
            {
                Name = gasMonitor.Name;
                Details = gasMonitor.MeasuredGasesDescription();
                Choose = new Command(() => {
                    parent.DemoGasMonitorChosen(gasMonitor);
                });
            }

            public string Name { get; private set; }

            public string Details { get; private set; }

            public ICommand Choose { get; private set; }
        }
    }
}
