/*
 * Connects three flows (student, trainer and demo) to a navigation stack whose root is a
 * role-choice view model. It does this by subscribing view-model events to module calls and module
 * events back to view-model updates. The constructor reads and persists the user name, then each
 * Init method builds its own module and pages and captures them in lambdas, so no flow shares
 * objects with another. Flags on the pages and in captured locals block duplicate pushes and pops
 * while an awaited navigation is still in progress. Each flag is cleared again when its page is
 * suspended or its flow ends.
 */
using GasDetectionTraining.Business;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Platform;
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using System;

namespace GasDetectionTraining.ViewModels
{
    public class TrainingViewModel : NavigationRootViewModel<RoleDecisionViewModel>
    {
        /// <summary>
        /// The base class receives the role-choice view model, which is reachable as Root in every
        /// handler below.
        /// </summary>
        public TrainingViewModel() : base(new RoleDecisionViewModel())
        {
            var storage = DependencyService.Get<ISettings>();

            var trainingsModule = new TrainingsModule(storage);
            // The stored name is shown first, and every edit on the root page is written back
            // through the module, so the value persists through ISettings.
            Root.NameOfRole = trainingsModule.NameOfUser;
            Root.NameChanged += (name) => trainingsModule.NameOfUser = name;

            InitStudent();
            
            InitTrainer();

            InitDemo();
        }

        void InitStudent()
        {
            // NewInstance gives the student flow its own broadcaster and connection, separate from
            // the ones the trainer flow fetches.
            var udpBroadcaster = DependencyService.Get<IUdpBroadcaster>(DependencyFetchTarget.NewInstance);
            var tcpConnection = DependencyService.Get<ITcpConnection>(DependencyFetchTarget.NewInstance);
            var background = DependencyService.Get<IDeviceCapabilities>();
            var businessLogic = new StudentModule(udpBroadcaster, tcpConnection);

            var waitForTrainer = new WaitForTrainerViewModel();
            var gasMonitorStudent = new GasMonitorStudentViewModel();

            Root.StudentChoosen += async (name) =>
            {
                // The flag blocks a second push if the role is chosen again while the first push
                // is still awaited. Suspended and TrainingFinished clear it.
                if (!waitForTrainer.studentChosen)
                {
                    waitForTrainer.studentChosen = true;
                    businessLogic.UseName(name);
                    await PushAsync(waitForTrainer);
                }
            };
            waitForTrainer.Suspended += () => waitForTrainer.studentChosen = false;
            // The module listens for trainings only while the waiting page is active. Its
            // Suspended event carries two handlers: one clears the guard flag and one stops
            // listening.
            waitForTrainer.Activated += () => businessLogic.StartListeningForTrainings();
            waitForTrainer.Suspended += () => businessLogic.StopListeningForTrainings();

            // The module's session collection is handed over once, so the page shows whatever the
            // module adds to it later.
            waitForTrainer.UseTrainings(businessLogic.AvailableTrainingSessions);
            waitForTrainer.TrainingSelected += (session) =>
            {
                // Training starts and the device configuration is applied before the monitor page
                // is pushed. The push is not awaited.
                businessLogic.StartTraining(session);
                gasMonitorStudent.UpdateDeviceConfiguration(session.DeviceConfiguration);
                PushModalAsync(gasMonitorStudent);
            };

            // Backgrounding is blocked only while the student monitor page is active.
            gasMonitorStudent.Activated += () => background.PreventBackgrounding();
            gasMonitorStudent.Suspended += () => background.PermitBackgrounding();
            gasMonitorStudent.TrainingFinished += () =>
            {
                waitForTrainer.studentChosen = false;
                businessLogic.StopTraining();
            };
            businessLogic.GasValueChanged += gasMonitorStudent.UpdateGasValue;
            businessLogic.MonitorAlarmChanged += gasMonitorStudent.UpdateMonitorAlarm;
            // Popping on TrainingStopped returns the student from the monitor page when the
            // trainer ends the session.
            businessLogic.TrainingStopped += () => PopModalAsync(true);
        }

        void InitTrainer()
        {
            var chooseGasMonitor = new ChooseGasMonitorViewModel();


            // The trainer module gets new listener and broadcaster instances, independent of the
            // student flow's instances.
            var businessLogic = new TrainerModule(
                listener: DependencyService.Get<ITcpListener>(DependencyFetchTarget.NewInstance),
                broadcaster: DependencyService.Get<IUdpBroadcaster>(DependencyFetchTarget.NewInstance));

            var gasMonitorTrainer = new GasMonitorTrainerViewModel();

            var background = DependencyService.Get<IDeviceCapabilities>();
            var waitForStudents = new WaitForStudentsViewModel();
            var gasEditor = new GasValueEditorViewModel();
            var alarmEditor = new DeviceAlarmEditorViewModel();
            var chooseScenarioEditor = new ChooseScenarioEditorViewModel();
            var choosePhaseEditor = new ChoosePhaseEditorViewModel();

            Root.TrainerChoosen += async (name) =>
            {
                // This guards against a double push while PushAsync is awaited. Suspending the
                // monitor chooser or finishing a training clears it.
                if (!chooseGasMonitor.trainerChosen)
                {
                    chooseGasMonitor.trainerChosen = true;
                    businessLogic.UseName(name);

                    await PushAsync(chooseGasMonitor);
                }
            };
            chooseGasMonitor.Suspended += () => chooseGasMonitor.trainerChosen = false;
            gasMonitorTrainer.ChosePhase += async () =>
            {
                // A playing scenario is paused before the phase chooser opens, so no phase
                // advances while a jump is being picked.
                if (businessLogic.ScenarioState == Business.Training.ScenarioState.Playing)
                {
                    businessLogic.ToggleScenarioState();
                }
                choosePhaseEditor.UseScenario(
                    businessLogic.Scenario,
                    businessLogic.GasMonitor.Sensors.SelectMany(s => s.Gases).ToDictionary(g => g.Gas, p => p.Unit));
                await PushModalAsync(choosePhaseEditor);
            };
            choosePhaseEditor.ChoosePhaseEditCanceled += async () => await PopModalAsync();
            choosePhaseEditor.ChosenPhaseSent += async (phase) =>
            {
                businessLogic.JumpToPhase(phase);
                await PopModalAsync();
            };
            gasMonitorTrainer.ChoseScenario += async () =>
            {
                chooseScenarioEditor.UseScenarios(gasMonitorTrainer.GasMonitor.Scenarios);
                // The currently running scenario is preselected, which may be null when none runs.
                chooseScenarioEditor.ChosenScenario = businessLogic.Scenario;
                await PushModalAsync(chooseScenarioEditor);
            };
            gasMonitorTrainer.ScenarioButtonPressed += businessLogic.ToggleScenarioState;
            // This captured local is shared by many trainer handlers. While one of them awaits a
            // pop, any other handler that checks it does nothing, so a double tap cannot pop two
            // modals.
            var canClosePopUp = true;
            chooseScenarioEditor.ChooseScenarioEditCanceled += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();
                    canClosePopUp = true;
                }
            };
            chooseScenarioEditor.ChosenScenarioSent += async (scenario) =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();

                    // A scenario is restarted only when the choice differs from the current one.
                    // Picking the same scenario leaves it running. Picking null stops the current
                    // one and starts nothing.
                    gasMonitorTrainer.IsScenarioEnabled = scenario != null;
                    if (scenario != businessLogic.Scenario)
                    {
                        businessLogic.StopScenario();

                        if (scenario != null)
                        {
                            businessLogic.StartScenario(scenario);
                        }
                    }
                    canClosePopUp = true;
                }
            };

            chooseGasMonitor.GasMonitorChosen += async (monitor) =>
            {
                // Training starts and backgrounding is blocked before the pages appear. Both
                // modals are pushed in order, which leaves the waiting-for-students page on top of
                // the monitor page.
                businessLogic.StartTraining(monitor);
                gasMonitorTrainer.UseGasMonitor(monitor);
                background.PreventBackgrounding();

                await PushModalAsync(gasMonitorTrainer, null, false);
                await PushModalAsync(waitForStudents, null, false);
            };

            gasMonitorTrainer.HandleChangeValue += async (mode, sensor, value) =>
            {
                // Editor opening is disabled before the editor is filled, so a second tap cannot
                // open another editor. The editor's Suspended event or a cancel or send handler
                // turns it back on.
                gasMonitorTrainer.CanEditorOpened = false;
                gasEditor.Title = sensor.Gas.LocalizedString();
                gasEditor.Mode = mode;
                gasEditor.Gas = sensor.Gas;
                gasEditor.Unit = sensor.Unit;
                gasEditor.ValueMinimum = sensor.Minimum;
                gasEditor.ValueMaximum = sensor.Maximum;
                gasEditor.ValueIncrement = sensor.Increment;
                gasEditor.TargetValueA1 = sensor.A1;
                gasEditor.TargetValueA2 = sensor.A2;
                gasEditor.TargetValueNeutral = sensor.Neutral;
                gasEditor.Precision = sensor.Precision;
                gasEditor.Digits = sensor.Digits;
                gasEditor.ActualValue = value;
                // A failed push of the gas editor is swallowed, which leaves CanEditorOpened
                // false until the editor is suspended.
                try
                {
                    await PushModalAsync(gasEditor);
                }
                catch (Exception)
                {
                }
            };
            // The push is not awaited, and the discard only ignores the returned task.
            gasMonitorTrainer.OpenedTrainingForStudents += () => _ = PushModalAsync(waitForStudents);
            gasMonitorTrainer.HandleChangeAlarm += async (mode, alarm) =>
            {
                // Opening the alarm editor follows the same rule as the gas editor: further
                // editors are disabled until this one closes.
                gasMonitorTrainer.CanEditorOpened = false;
                alarmEditor.Mode = mode;
                alarmEditor.Alarm = alarm;
                await PushModalAsync(alarmEditor);
            };

            gasMonitorTrainer.FinishedTraining += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    // The scenario is stopped before the training, and the page flags are reset
                    // before the pop. This lets a new training start cleanly, with trainerChosen
                    // cleared so a monitor can be chosen again.
                    gasMonitorTrainer.CanEditorOpened = true;
                    businessLogic.StopScenario();
                    businessLogic.StopTraining();
                    waitForStudents.IsTrainingStarted = false;
                    background.PermitBackgrounding();

                    await PopModalAsync(true);
                    chooseGasMonitor.trainerChosen = false;
                    canClosePopUp = true;
                }
            };

            // The page is bound to the module's student collection, so it shows students as they
            // connect.
            waitForStudents.Students = businessLogic.Students;
            waitForStudents.Activated += async () =>
            {
                // Broadcasting runs while the page is active. After 500 ms, GasMonitorConsumed
                // runs on the synchronization context that was current when the handler started.
                businessLogic.StartBroadcasting();

                await Task.Delay(500).ContinueWith((o) =>
                    chooseGasMonitor.GasMonitorConsumed(), TaskScheduler.FromCurrentSynchronizationContext());
            };
            // Broadcasting stops whenever the waiting page is suspended.
            waitForStudents.Suspended += businessLogic.StopBroadcasting;
            waitForStudents.ShouldAbortTraining += async () =>
            {
                // Aborting first removes the waiting page and then runs the monitor page's
                // FinishTraining command.
                await PopModalAsync(false);
                gasMonitorTrainer.FinishTraining.Execute(null);
            };
            waitForStudents.FinishedWaitForStudents += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();
                    // IsTrainingStarted becomes true once the waiting page is closed, and it is
                    // cleared again when the training finishes.
                    waitForStudents.IsTrainingStarted = true;
                    canClosePopUp = true;
                }
            };

            gasEditor.GasValueEditCanceled += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();
                    gasMonitorTrainer.CanEditorOpened = true;
                    canClosePopUp = true;
                }
            };
            gasEditor.GasValueSended += async (gas, newValue) =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    // The new value is sent to the module before the editor is popped, and the pop
                    // happens only after the send completes.
                    await businessLogic.ChangeGasValueAsync(gasEditor.Mode, gas, newValue);
                    await PopModalAsync();
                    gasMonitorTrainer.CanEditorOpened = true;
                    canClosePopUp = true;
                }

            };
            alarmEditor.DeviceAlarmCanceled += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();
                    gasMonitorTrainer.CanEditorOpened = true;
                    canClosePopUp = true;
                }
            };
            alarmEditor.DeviceAlarmSended += async (newAlarm) =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    // Alarm changes follow the same order: the value is sent to the module first
                    // and the editor is popped afterwards.
                    await businessLogic.ChangeDeviceAlarmValueAsync(alarmEditor.Mode, newAlarm);
                    await PopModalAsync();
                    gasMonitorTrainer.CanEditorOpened = true;
                    canClosePopUp = true;
                }

            };
            // Suspending either editor re-enables editor opening, whichever handler closed it.
            alarmEditor.Suspended += () => gasMonitorTrainer.CanEditorOpened = true;
            gasEditor.Suspended += () => gasMonitorTrainer.CanEditorOpened = true;

            chooseGasMonitor.UseGasMonitors(Repository.GasMonitors);
            // The monitor list is refilled each time the repository is saved.
            Repository.Saved += () => { chooseGasMonitor.UseGasMonitors(Repository.GasMonitors); };
            businessLogic.GasValueChanged += gasMonitorTrainer.SetGasValue;
            businessLogic.AlarmChanged += gasMonitorTrainer.SetMonitorAlarm;
            // The next phase name is inserted into the translated phase label.
            businessLogic.PhaseChanged += next => gasMonitorTrainer.NextPhaseName = string.Format(Translation.GasMonitorTrainerView_Phase_Label, next);
            businessLogic.ScenarioProgressed += (total, phase) =>
            {
                // Overall scenario progress and progress within the current phase are updated
                // together from one event.
                gasMonitorTrainer.ScenarioProgress = total;
                gasMonitorTrainer.PhaseProgress = phase;
            };
            businessLogic.ChangingGasesChanged += gasMonitorTrainer.UpdatingChangingGases;
            businessLogic.PhasePlayingChanged += playing => gasMonitorTrainer.IsPhaseRunning = playing;
        }

        /// <summary>
        /// The demo flow needs no network. Choosing a demo device shows the student monitor page
        /// and plays that device's first scenario through a local module.
        /// </summary>
        private void InitDemo()
        {
            var chooseDemoDevice = new ChooseDemoGasMonitorViewModel();
            var gasMonitorStudent = new GasMonitorStudentViewModel();
            var businessLogic = new DemoModule();

            // demoStarted guards starting the scenario, while demoChosen on the chooser guards
            // pushing the chooser itself.
            bool demoStarted = false;

            chooseDemoDevice.UseGasMonitors(Repository.DemoGasMonitors);
            chooseDemoDevice.DemoGasMonitorChosen += async (gasMonitor) =>
            {
                if (!demoStarted)
                {
                    demoStarted = true;

                    gasMonitorStudent.UpdateDeviceConfiguration(gasMonitor.ToDeviceConfiguration());
                    await PushModalAsync(gasMonitorStudent);

                    // The scenario starts only after the monitor page has been pushed.
                    businessLogic.StartScenario(gasMonitor, gasMonitor.Scenarios[0]);
                }
            };
            gasMonitorStudent.TrainingFinished += async () =>
            {
                // The scenario is stopped before the page pops, and both flags are cleared so the
                // demo can be chosen again.
                businessLogic.StopScenario();
                await PopModalAsync();
                demoStarted = false;
                chooseDemoDevice.demoChosen = false;
            };

            businessLogic.GasValueChanged += gasMonitorStudent.UpdateGasValue;
            businessLogic.MonitorAlarmChanged += gasMonitorStudent.UpdateMonitorAlarm;

            Root.DemoChoosen += async () =>
            {
                if (!chooseDemoDevice.demoChosen)
                {
                    chooseDemoDevice.demoChosen = true;

                    await PushAsync(chooseDemoDevice);
                }
            };

            // Leaving the chooser clears its flag, so the demo can be chosen again from the root
            // page.
            chooseDemoDevice.Suspended += () => chooseDemoDevice.demoChosen = false;
        }
    }
}
