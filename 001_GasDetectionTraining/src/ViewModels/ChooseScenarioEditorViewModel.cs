/*
 * Lists scenarios for editing in three groups: custom scenarios, scenarios with Creator.Galrodor,
 * and a last untitled group holding one entry for no scenario (null). Choosing an entry sets
 * ChosenScenario, which updates IsChosen on every wrapper across the three groups.
 * SendChosenScenario raises ChosenScenarioSent with the current choice, which may be null, and
 * CancelChooseScenarioEdit raises ChooseScenarioEditCanceled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;

using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class ChooseScenarioEditorViewModel : ViewModelBase
    {
        public ReadOnlyObservableCollection<ScenarioGroup> Scenarios { get; private set; }

        public Scenario ChosenScenario
        {
            get { return _chosenScenario; }
            set {
                // The flags are refreshed even when the value is unchanged. For example, choosing
                // the no-scenario entry sets null, so only the wrapper holding null gets IsChosen
                // true.
                SetValue(ref _chosenScenario, value);
                new ScenarioGroup[] { _providedScenarios, _customScenarios, _deselectScenarios }.SelectMany(i => i).Apply(wrapper => wrapper.IsChosen = value == wrapper.Scenario);
            }
        }

        private Scenario _chosenScenario;

        public ChooseScenarioEditorViewModel() : base(null)
        {
            Scenarios = new ReadOnlyObservableCollection<ScenarioGroup>(_scenarios);
            // Sends without a null check, because null is a valid choice meaning the no-scenario
            // entry.
            SendChosenScenario = new Command(() => ChosenScenarioSent(ChosenScenario));
            CancelChooseScenarioEdit = new Command(() => ChooseScenarioEditCanceled());
            // Created once here and never cleared, so this entry survives every UseScenarios.
            // ChosenScenario is null at this point, so the entry starts chosen.
            _deselectScenarios.Add(new ScenarioWrapper(this, null));
        }

        public ICommand SendChosenScenario { get; private set; }

        public ICommand CancelChooseScenarioEdit { get; private set; }

        /// <summary>
        /// The custom and provided groups are refilled before they are added to the observed list
        /// again, so the view picks up their new contents when they are re-added.
        /// </summary>
        public void UseScenarios(System.Collections.Generic.IEnumerable<Scenario> scenarios)
        {
            _providedScenarios.Clear();
            _customScenarios.Clear();
            _scenarios.Clear();
            scenarios.Apply(scenario => (scenario.Creator == Creator.Galrodor ? _providedScenarios : _customScenarios).Add(new ScenarioWrapper(this, scenario)));
            if (_customScenarios.Count > 0) _scenarios.Add(_customScenarios);
            if (_providedScenarios.Count > 0) _scenarios.Add(_providedScenarios);
            _scenarios.Add(_deselectScenarios);
            // Resetting to null makes the no-scenario entry the default choice after each load.
            ChosenScenario = null;
        }

        public event Action<Scenario> ChosenScenarioSent = (a) => { };

        public event Action ChooseScenarioEditCanceled = () => { };

        private readonly ScenarioGroup _providedScenarios = new ScenarioGroup(Translation.ChooseScenarioEditor_Label_Galrodor);

        private readonly ScenarioGroup _customScenarios = new ScenarioGroup(Translation.ChooseScenarioEditor_Label_Custom);

        private readonly ScenarioGroup _deselectScenarios = new ScenarioGroup(null);

        private readonly ObservableCollection<ScenarioGroup> _scenarios = new ObservableCollection<ScenarioGroup>();
    }

    /// <summary>
    /// A plain Collection without change notifications; changes become visible only when the group
    /// itself is added to the observed list.
    /// </summary>
    public class ScenarioGroup : System.Collections.ObjectModel.Collection<ScenarioWrapper>
    {
        public string GroupName { get; private set; }

        public ScenarioGroup(string name)
        {
            GroupName = name;
        }
    }

    public class ScenarioWrapper : ObservableBase
    {
        internal Scenario Scenario { get; private set; }

        public ScenarioWrapper(ChooseScenarioEditorViewModel parent, Scenario scenario)
        {
            Scenario = scenario;
            // A null scenario gets the direct label, a scenario with Creator.Galrodor gets the
            // generic demo name, and any other scenario keeps its own name.
            Name = scenario == null ? Translation.ChooseScenarioEditor_Label_Direct : scenario.Creator == Creator.Galrodor ? Translation.ChooseScenarioEditor_Name_DemoScenario : scenario.Name;
            Choose = new Command(() => {
                parent.ChosenScenario = scenario;
            });
            // Starts in step with the parent's current choice, so a wrapper created for the chosen
            // scenario shows as chosen at once.
            IsChosen = parent.ChosenScenario == scenario;
        }

        public string Name { get; private set; }

        public ICommand Choose { get; private set; }

        private bool _chosen;

        public bool IsChosen
        {
            get { return _chosen; }
            // Internal setter, so only the parent's ChosenScenario setter changes it.
            internal set { SetValue(ref _chosen, value); }
        }
    }
}
