/*
 * Lists the user-created scenarios of a set of gas monitors and turns taps into events.
 * UseGasMonitors clears the list and refills it with one CustomScenarioWrapper per scenario whose
 * Creator is User. Each wrapper keeps its monitor and scenario, so Select and Delete can raise
 * CustomScenarioChosen or CustomScenarioDeleted with them. CreateCustomScenario only raises
 * ShouldCreateNewScenario.
 */
using Xamarin.Forms;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace GasDetectionTraining.ViewModels
{
    public class CustomScenariosViewModel: ViewModelBase
    {
        /// <summary>
        /// Details combines the localized monitor type with the monitor's measured-gases
        /// description through a translated format string.
        /// </summary>
        public class CustomScenarioWrapper
        {
            public string Name { get; private set; }
            public string Details { get; private set; }
            public Command Select { get; private set; }
            public Command Delete { get; private set; }

            public CustomScenarioWrapper(CustomScenariosViewModel parent, GasMonitor gasMonitor, Scenario scenario)
            {
                Name = scenario.Name;
                Details = string.Format(Translation.CustomScenarios_Scenario_Details_Format, gasMonitor.Type.LocalizedString(), gasMonitor.MeasuredGasesDescription());
                Select = new Command(() =>
                {
                    parent.CustomScenarioChosen?.Invoke(gasMonitor, scenario);
                });
                // Removes only this entry from the displayed list before raising the event; the
                // scenario object is passed on unchanged.
                Delete = new Command(() =>
                {
                    parent._customScenarios.Remove(this);
                    parent.CustomScenarioDeleted?.Invoke(gasMonitor, scenario);
                });
            }
        }

        private readonly ObservableCollection<CustomScenarioWrapper> _customScenarios = new ObservableCollection<CustomScenarioWrapper>();
        public ReadOnlyObservableCollection<CustomScenarioWrapper> CustomScenarios { get; private set; }

        public Command CreateCustomScenario { get; private set; }

        public event Action<GasMonitor, Scenario> CustomScenarioChosen;
        public event Action<GasMonitor, Scenario> CustomScenarioDeleted;
        public event Action ShouldCreateNewScenario;

        public CustomScenariosViewModel() : base()
        {
            CustomScenarios = new ReadOnlyObservableCollection<CustomScenarioWrapper>(_customScenarios);
            CreateCustomScenario = new Command(() =>
            {
                ShouldCreateNewScenario?.Invoke();
            });
        }

        /// <summary>
        /// Scenarios with any other creator are skipped, so a monitor without user scenarios adds
        /// no entries.
        /// </summary>
        public void UseGasMonitors(IEnumerable<GasMonitor> gasMonitors)
        {
            _customScenarios.Clear();
            gasMonitors.Apply(gasMonitor =>
            {
                gasMonitor.Scenarios
                    .Where(scenario => scenario.Creator == Creator.User)
                    .Apply(scenario =>
                        _customScenarios.Add(new CustomScenarioWrapper(this, gasMonitor, scenario))
                    );
            });
        }

    }
}
