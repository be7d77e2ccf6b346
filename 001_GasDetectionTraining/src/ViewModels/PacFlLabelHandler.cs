/*
 * Drives a small label display from a GasMonitorStudentViewModel by raising text, alarm, value and
 * unit events in timed patterns. Activation starts a loop that gives TaskExtensions.Cyclic a
 * one-second interval and a callback. Each call of the callback picks a pattern from the monitor
 * type, the highest sensor alarm and the gases' own alarms, and returns a task that raises events
 * with one-second pauses. Suspension clears the text and cancels the token shared by these tasks,
 * which ends any pending pause. The events are invoked without a null check, so handlers must be
 * attached before activation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Extensions;

namespace GasDetectionTraining.ViewModels
{
    public class PacFlLabelHandler
    {
        #region Member

        /// <summary>
        /// Read again on each call of the loop callback, so changes to monitor type, alarms or
        /// gases show in the next pattern.
        /// </summary>
        private GasMonitorStudentViewModel _viewModel;

        /// <summary>
        /// One source per activation: made in OnActivated, cancelled and set to null in
        /// OnSuspended, so each activation works with a token that has not been cancelled.
        /// </summary>
        private CancellationTokenSource _cancellation;

        #endregion Member

        #region Eventhandling

        public event Action<string> TextChanged;

        public event Action<SensorAlarm> AlarmChanged;

        public event Action<string> ValueChanged;

        public event Action<Unit> UnitChanged;


        #endregion


        public PacFlLabelHandler(GasMonitorStudentViewModel gasMonitorStudentViewModel)
        {
            _viewModel = gasMonitorStudentViewModel;
            _viewModel.Activated += OnActivated;
            _viewModel.Suspended += OnSuspended;
        }

        private void OnActivated()
        {
            _cancellation = new CancellationTokenSource();
            var token = _cancellation.Token;
            // The loop starts 100 ms after activation, unless suspended before, and runs on the
            // captured synchronization context, so the event handlers run on the thread that
            // raised Activated.
            Task
                .Delay(100, token)
                .ContinueWith(p => AlarmLoop(token)
                    .ContinueWith(p1 =>
                        {
                            // Runs only if the task from AlarmLoop ends in the canceled state, and
                            // then clears the label.
                            SendTextChangedEvent(string.Empty);
                        },
                        CancellationToken.None,
                        TaskContinuationOptions.OnlyOnCanceled,
                        TaskScheduler.FromCurrentSynchronizationContext())
                , token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext()
            );
        }

        private void SendTextChangedEvent(string text)
        {
            TextChanged.Invoke(text);
        }

        /// <summary>
        /// Nulling the field after Cancel makes the next OnActivated build a fresh source instead
        /// of reusing a cancelled one.
        /// </summary>
        private void OnSuspended()
        {
            SendTextChangedEvent(string.Empty);
            _cancellation.Cancel();
            _cancellation = null;
        }

        private Task AlarmLoop(CancellationToken cancellationToken)
        {
            return GasDetectionTraining.Extensions.TaskExtensions.Cyclic(
                TimeSpan.FromSeconds(1),
                token =>
                {
                    // A null view model, or a monitor type not handled below, falls through to the
                    // completed task at the end, so that call raises nothing.
                    if (_viewModel != null)
                    {
                        if (_viewModel.GasMonitorType == GasMonitorType.Pac6000)
                        {
                            // For a Pac6000, an A1 or A2 maximum alarm blinks the first gas
                            // through Alarm1 or Alarm2. Otherwise a fixed text, the value, a
                            // cleared alarm and the unit are raised once. Gases must hold at least
                            // one item.
                            if (_viewModel.MaxSensorAlarm == SensorAlarm.A1)
                            {
                                GasMonitorStudentViewModel.GasItem a1Gas = _viewModel.Gases[0];

                                return Alarm1(token, a1Gas);
                            }
                            else if (_viewModel.MaxSensorAlarm == SensorAlarm.A2)
                            {
                                GasMonitorStudentViewModel.GasItem a2Gas = _viewModel.Gases[0];

                                return Alarm2(token, a2Gas);
                            }
                            else
                            {
                                SendTextChangedEvent("400D");
                                ValueChanged.Invoke(_viewModel.Gases[0].FormattedValueOnly);
                                AlarmChanged.Invoke(SensorAlarm.None);
                                UnitChanged.Invoke(_viewModel.Gases[0].Unit);
                                return Task.Delay(0);
                            }

                        }
                        else if (_viewModel.GasMonitorType == GasMonitorType.Pac6500 || _viewModel.GasMonitorType == GasMonitorType.Pac8000)
                        {
                            // Handled like the Pac6000, but without an alarm the text is the view
                            // model's GasName.
                            GasMonitorStudentViewModel.GasItem gas = _viewModel.Gases[0];

                            if (_viewModel.MaxSensorAlarm == SensorAlarm.A1)
                            {
                                return Alarm1(token, gas);
                            }
                            if (_viewModel.MaxSensorAlarm == SensorAlarm.A2)
                            {
                                return Alarm2(token, gas);
                            }
                            else
                            {
                                SendTextChangedEvent(_viewModel.GasName);
                                ValueChanged.Invoke(_viewModel.Gases[0].FormattedValueOnly);
                                UnitChanged.Invoke(_viewModel.Gases[0].Unit);
                                AlarmChanged.Invoke(SensorAlarm.None);
                                return Task.Delay(0);
                            }
                        }
                        else if (_viewModel.GasMonitorType == GasMonitorType.Pac8500)
                        {
                            // The Pac8500 needs at least two gases and branches on their own Alarm
                            // values, not on MaxSensorAlarm. Example: gas1 None and gas2 A1 goes
                            // to PacFl8500OneAlarm, both alarmed goes to PacFl8500TwoAlarm, and
                            // both None toggles the names.
                            GasMonitorStudentViewModel.GasItem gas1 = _viewModel.Gases[0];
                            GasMonitorStudentViewModel.GasItem gas2 = _viewModel.Gases[1];


                            // Raised before branching, so each Pac8500 pattern begins from the
                            // first gas with no alarm shown.
                            SendTextChangedEvent(gas1.GasName);
                            UnitChanged.Invoke(gas1.Unit);
                            AlarmChanged.Invoke(SensorAlarm.None);

                            if (gas1.Alarm == SensorAlarm.None && gas2.Alarm == SensorAlarm.None)
                            {
                                AlarmChanged.Invoke(SensorAlarm.None);
                                return ToggleGasName(token, gas1, gas2);
                            }

                            else if (gas1.Alarm == SensorAlarm.None || gas2.Alarm == SensorAlarm.None)
                            {
                                return PacFl8500OneAlarm(token, gas1, gas2);
                            }

                            else
                            {
                                return PacFl8500TwoAlarm(token, gas1, gas2);
                            }

                        }

                    }

                    return Task.Delay(0);
                }, cancellationToken);
        }

        /// <summary>
        /// Shows the first gas's name, unit and value for one second, then the second gas's for one
        /// second. Cancelling the token during a pause ends the task canceled.
        /// </summary>
        private async Task ToggleGasName(CancellationToken cancellationToken, GasMonitorStudentViewModel.GasItem gas1, GasMonitorStudentViewModel.GasItem gas2)
        {
            SendTextChangedEvent(gas1.GasName);
            UnitChanged.Invoke(gas1.Unit);
            ValueChanged.Invoke(gas1.FormattedValueOnly);
            await Task.Delay(1000, cancellationToken);
            UnitChanged.Invoke(gas2.Unit);
            SendTextChangedEvent(gas2.GasName);
            ValueChanged.Invoke(gas2.FormattedValueOnly);
            await Task.Delay(1000, cancellationToken);
        }

        /// <summary>
        /// Shows the gas's alarm with its unit for one second, then its value with the alarm
        /// cleared for one second, two seconds in all. No TextChanged is raised, so the label text
        /// is left as it was.
        /// </summary>
        private async Task Alarm1(CancellationToken cancellationToken, GasMonitorStudentViewModel.GasItem gas)
        {
            UnitChanged.Invoke(gas.Unit);
            AlarmChanged.Invoke(gas.Alarm);
            await Task.Delay(1000, cancellationToken);
            ValueChanged.Invoke(gas.FormattedValueOnly);
            AlarmChanged.Invoke(SensorAlarm.None);
            await Task.Delay(1000, cancellationToken);
        }

        /// <summary>
        /// Same timing as Alarm1; only the order of the clearing and value events after the first
        /// pause differs.
        /// </summary>
        private async Task Alarm2(CancellationToken cancellationToken, GasMonitorStudentViewModel.GasItem gas)
        {
            UnitChanged.Invoke(gas.Unit);
            AlarmChanged.Invoke(gas.Alarm);
            await Task.Delay(1000, cancellationToken);
            AlarmChanged.Invoke(SensorAlarm.None);
            ValueChanged.Invoke(gas.FormattedValueOnly);
            await Task.Delay(1000, cancellationToken);
        }

        /// <summary>
        /// Called only when exactly one gas is alarmed. Example with gas1 None and gas2 A2: gas1's
        /// value shows for one second, gas2's A2 for one second, then gas2's value with the alarm
        /// cleared for one second, three seconds in all. With gas1 alarmed the order of the gases
        /// stays the same.
        /// </summary>
        private async Task PacFl8500OneAlarm(CancellationToken cancellationToken, GasMonitorStudentViewModel.GasItem gas1, GasMonitorStudentViewModel.GasItem gas2)
        {
            if (gas1.Alarm == SensorAlarm.None)
            {
                UnitChanged.Invoke(gas1.Unit);
                SendTextChangedEvent(gas1.GasName);
                AlarmChanged.Invoke(SensorAlarm.None);
                ValueChanged.Invoke(gas1.FormattedValueOnly);
                await Task.Delay(1000, cancellationToken);

                UnitChanged.Invoke(gas2.Unit);
                SendTextChangedEvent(gas2.GasName);
                AlarmChanged.Invoke(gas2.Alarm);
                await Task.Delay(1000, cancellationToken);
                SendTextChangedEvent(gas2.GasName);
                ValueChanged.Invoke(gas2.FormattedValueOnly);
                AlarmChanged.Invoke(SensorAlarm.None);
                await Task.Delay(1000, cancellationToken);

            }
            else
            {
                UnitChanged.Invoke(gas1.Unit);
                SendTextChangedEvent(gas1.GasName);
                AlarmChanged.Invoke(gas1.Alarm);
                await Task.Delay(1000, cancellationToken);
                SendTextChangedEvent(gas1.GasName);
                ValueChanged.Invoke(gas1.FormattedValueOnly);
                AlarmChanged.Invoke(SensorAlarm.None);
                await Task.Delay(1000, cancellationToken);

                UnitChanged.Invoke(gas2.Unit);
                SendTextChangedEvent(gas2.GasName);
                ValueChanged.Invoke(gas2.FormattedValueOnly);
                AlarmChanged.Invoke(SensorAlarm.None);
                await Task.Delay(1000, cancellationToken);

            }
        }

        /// <summary>
        /// Each gas in turn shows its alarm for one second and then its value with the alarm
        /// cleared for one second, four seconds per run.
        /// </summary>
        private async Task PacFl8500TwoAlarm(CancellationToken cancellationToken, GasMonitorStudentViewModel.GasItem gas1, GasMonitorStudentViewModel.GasItem gas2)
        {
            UnitChanged.Invoke(gas1.Unit);
            SendTextChangedEvent(gas1.GasName);
            AlarmChanged.Invoke(gas1.Alarm);
            await Task.Delay(1000, cancellationToken);
            SendTextChangedEvent(gas1.GasName);
            ValueChanged.Invoke(gas1.FormattedValueOnly);
            AlarmChanged.Invoke(SensorAlarm.None);
            await Task.Delay(1000, cancellationToken);

            UnitChanged.Invoke(gas2.Unit);
            SendTextChangedEvent(gas2.GasName);
            AlarmChanged.Invoke(gas2.Alarm);
            await Task.Delay(1000, cancellationToken);
            ValueChanged.Invoke(gas2.FormattedValueOnly);
            SendTextChangedEvent(gas2.GasName);
            AlarmChanged.Invoke(SensorAlarm.None);
            await Task.Delay(1000, cancellationToken);
        }
    }
}
