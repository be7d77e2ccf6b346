/*
 * Shows the phases of one scenario as PhaseWrappers for picking one to edit. Each wrapper has a
 * numbered name, a detail line of gas values with units, and one shared command that sets
 * ChosenPhase. Setting ChosenPhase marks the wrapper whose phase equals it as chosen and clears
 * the others. SendChosenPhase raises ChosenPhaseSent with the chosen phase, and
 * CancelChoosePhaseEdit raises ChoosePhaseEditCanceled.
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
    public class ChoosePhaseEditorViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PhaseWrapper> Phases { get; private set; }

        public ScenarioPhase ChosenPhase
        {
            get {
                return _chosenPhase;
            }
            set {
                // The flags are updated only when SetValue reports a change; setting null clears
                // every flag.
                if (SetValue(ref _chosenPhase, value)) {
                    foreach (PhaseWrapper w in _phases) {
                        w.IsChosen = w.ScenarioPhase == ChosenPhase;
                    }
                }
            }
        }

        public Scenario Scenario {
            get { return _scenario; }
            set { SetValue(ref _scenario, value); }
        }

        public ChoosePhaseEditorViewModel() : base(null)
        {
            CancelChoosePhaseEdit = new Command(() => ChoosePhaseEditCanceled());
            // Does nothing while no phase is chosen, so the event never carries null.
            SendChosenPhase = new Command(() => {
                if (ChosenPhase != null) ChosenPhaseSent(ChosenPhase);
            });
            // One command instance is shared by all wrappers; the view passes the wrapper's phase
            // as the parameter.
            _choosePhase = new Command<ScenarioPhase>(phase => ChosenPhase = phase);
            _phases = new ObservableCollection<PhaseWrapper>();
            Phases = new ReadOnlyObservableCollection<PhaseWrapper>(_phases);
        }

        public ICommand SendChosenPhase { get; private set; }

        public ICommand CancelChoosePhaseEdit { get; private set; }

        /// <summary>
        /// The units dictionary needs an entry for every gas in each phase's Values, or the indexer
        /// throws KeyNotFoundException. Phases are numbered from 1 by the pre-increment, so the
        /// third phase's name is the label format filled with 3.
        /// </summary>
        public void UseScenario(Scenario scenario, System.Collections.Generic.IDictionary<Business.Domain.Gas, Business.Domain.Unit> units)
        {
            Scenario = scenario;
            _phases.Clear();
            // A phase chosen in an earlier use is dropped, so only a phase chosen now is sent.
            ChosenPhase = null;
            int i = 0;
            foreach (ScenarioPhase phase in Scenario.Phases) {
                 PhaseWrapper wrapper = new PhaseWrapper {
                    ScenarioPhase = phase,
                    Name = string.Format(Translation.GasMonitorTrainerView_Phase_Label, ++i),
                    Details = string.Join(Translation.ChoosePhaseEditorView_Phase_Gas_Separator, phase.Values.Select(p => string.Format(Translation.ChoosePhaseEditorView_Phase_Gas_Format, p.Key.LocalizedString(), p.Value, units[p.Key].LocalizedString()))),
                    ChoosePhase = _choosePhase
                };
                 _phases.Add(wrapper);
            }
        }

        public event Action<ScenarioPhase> ChosenPhaseSent = (a) => { };

        public event Action ChoosePhaseEditCanceled = () => { };

        private ObservableCollection<PhaseWrapper> _phases;

        private Command<ScenarioPhase> _choosePhase;

        private ScenarioPhase _chosenPhase;

        private Scenario _scenario;
    }

    /// <summary>
    /// IsChosen is the only property that raises change notifications; the others are set once,
    /// when UseScenario builds the wrapper.
    /// </summary>
    public class PhaseWrapper : ObservableBase
    {
        public ScenarioPhase ScenarioPhase { get; set; }

        public ICommand ChoosePhase { get; set;  }
        
        public string Name { get; set; }

        public string Details { get; set;  }

        public bool IsChosen
        {
            get { return _isChosen; }
            set { SetValue(ref _isChosen, value); }
        }

        bool _isChosen;
    }
}
