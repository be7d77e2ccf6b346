/*
 * Drives a repeating alarm pattern of vibration, sound and a flashing alarm image from the state
 * of a student gas-monitor view model. InitScheduling waits briefly, then starts a cyclic loop
 * that picks one pattern by priority on each pass and runs it. Cancel trips the shared token,
 * which aborts the running pattern's delays and lets a continuation hide the image. SetViewModel
 * supplies the state the loop reads on every pass, and until it is set the loop signals nothing.
 * Image display goes through the two callbacks passed in, and sound and vibration through a device
 * service looked up at construction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Extensions;
using TaskExtensions = GasDetectionTraining.Extensions.TaskExtensions;
using GasDetectionTraining.Platform;
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    class AlarmUtil
    {
        /// <summary>
        /// Callbacks from the view, invoked once per flash on and off; the class never touches the
        /// image itself.
        /// </summary>
        private readonly Action showAlarmImage;
        private readonly Action hideAlarmImage;

        /// <summary>
        /// Platform implementation resolved through DependencyService in the constructor; it plays
        /// sounds and vibrates.
        /// </summary>
        private IDeviceCapabilities _soundSystem;

        private GasMonitorStudentViewModel _viewModel;

        /// <summary>
        /// Replaced on every InitScheduling; its token is shared by the start delay, the loop and
        /// each pattern's delays.
        /// </summary>
        private CancellationTokenSource _alarmCancellation = new CancellationTokenSource();

        private string _debug;

        public AlarmUtil(Action showAlarmImage, Action hideAlarmImage, string debug)
        {
            this.hideAlarmImage = hideAlarmImage;
            this.showAlarmImage = showAlarmImage;
            _debug = debug;

            _soundSystem = DependencyService.Get<IDeviceCapabilities>();
        }

        /// <summary>
        /// Must be called on a thread with a synchronization context, because
        /// FromCurrentSynchronizationContext captures it and both continuations, including the
        /// image callbacks, then run there.
        /// </summary>
        internal void InitScheduling()
        {
            _alarmCancellation = new CancellationTokenSource();
            var token = _alarmCancellation.Token;

            // The 400 ms delay runs before the loop starts. If Cancel is called during it, the
            // outer continuation does not run, so no loop starts.
            Task.Delay(400, token).ContinueWith(p =>
            {
                // OnlyOnCanceled makes this run only when the loop ends through cancellation, so
                // an image shown mid-pattern is not left visible.
                return AlarmLoop(token).ContinueWith(p1 =>
                {
                    HideAlarmImage();
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler.FromCurrentSynchronizationContext());

            }, token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        internal void SetViewModel(GasMonitorStudentViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        internal void Cancel()
        {
            _alarmCancellation.Cancel();
            // Because the source is cleared here, InitScheduling has to run again, creating a new
            // source, before Cancel can be called a second time.
            _alarmCancellation = null;
        }

        private Task AlarmLoop(CancellationToken cancellationToken)
        {
            // Cyclic is given a one-second period and a callback that chooses the pattern afresh
            // on each pass, so a change in the view model's alarm state is picked up on the next
            // cycle.
            return TaskExtensions.Cyclic(TimeSpan.FromSeconds(1.0), token =>
            {
                if (_viewModel != null)
                {
                    // Sensor alarms take priority over monitor alarms, and a device error takes
                    // priority over a low battery.
                    if (_viewModel.MaxSensorAlarm == SensorAlarm.A1)
                    {
                        return A1Alarm(token);
                    }
                    else if (_viewModel.MaxSensorAlarm == SensorAlarm.A2)
                    {
                        return A2Alarm(token);
                    }
                    else if(_viewModel.MonitorAlarm == GasMonitorAlarm.Error)
                    {
                        return DeviceAlarm(token);
                    }
                    else if(_viewModel.MonitorAlarm == GasMonitorAlarm.Battery)
                    {
                        return BatteryAlarm(token);
                    }
                }
                // An already completed task when there is nothing to signal.
                return Task.Delay(0);
            }, cancellationToken);
        }

        /// <summary>
        /// 300 ms shown plus 700 ms after the sound gives 1000 ms, one full second per pattern;
        /// A1Alarm uses the same timing.
        /// </summary>
        private async Task BatteryAlarm(CancellationToken cancellationToken)
        {
            Vibrate();
            ShowAlarmImage();


            await Task.Delay(300, cancellationToken);

            HideAlarmImage();

            PlayBatteryAlarm();

            await Task.Delay(700, cancellationToken);
        }

        /// <summary>
        /// Three flashes of 150 ms on and 150 ms off, with a 100 ms lead-in and a 450 ms tail: 100
        /// + 5 × 150 + 450 = 1300 ms.
        /// </summary>
        private async Task DeviceAlarm(CancellationToken cancellationToken)
        {
            Vibrate();
            await Task.Delay(100, cancellationToken);
            PlayDeviceAlarm();

            ShowAlarmImage();
            await Task.Delay(150, cancellationToken);
            HideAlarmImage();

            await Task.Delay(150, cancellationToken);
            ShowAlarmImage();

            await Task.Delay(150, cancellationToken);
            HideAlarmImage();

            await Task.Delay(150, cancellationToken);
            ShowAlarmImage();
            await Task.Delay(150, cancellationToken);
            HideAlarmImage();
            await Task.Delay(450, cancellationToken);
        }

        private async Task A1Alarm(CancellationToken cancellationToken)
        {
            Vibrate();
            ShowAlarmImage();


            await Task.Delay(300, cancellationToken);

            HideAlarmImage();

            PlayAlarm1();

            await Task.Delay(700, cancellationToken);
        }

        /// <summary>
        /// Like DeviceAlarm but with two flashes: 100 + 3 × 150 + 450 = 1000 ms.
        /// </summary>
        private async Task A2Alarm(CancellationToken cancellationToken)
        {
            Vibrate();
            await Task.Delay(100, cancellationToken);
            PlayAlarm2();

            ShowAlarmImage();
            await Task.Delay(150, cancellationToken);
            HideAlarmImage();

            await Task.Delay(150, cancellationToken);
            ShowAlarmImage();

            await Task.Delay(150, cancellationToken);
            HideAlarmImage();
            await Task.Delay(450, cancellationToken);
        }

        /// <summary>
        /// Vibrates for an A2 alarm even after acknowledgement, otherwise only while
        /// unacknowledged, and never on a Xam7000 device.
        /// </summary>
        private void Vibrate()
        {
            if(_viewModel.MaxSensorAlarm == SensorAlarm.A2 || !_viewModel.AlarmAcknowledged)
            {
                if (_viewModel.GasDeviceType != DeviceBaseType.Xam7000)
                {
                    _soundSystem.Vibrate(100);
                }
            }
        }

        private void PlayAlarm1()
        {
            if (!_viewModel.AlarmAcknowledged)
            {
                _soundSystem.Play(_viewModel.AlarmSound1);
            }
        }

        private void PlayAlarm2()
        {
            // Unlike the other sounds, this one is not silenced by acknowledgement.
            _soundSystem.Play(_viewModel.AlarmSound2);
        }

        private void PlayBatteryAlarm()
        {
            if (!_viewModel.AlarmAcknowledged)
            {
                _soundSystem.Play(_viewModel.BatteryAlarmSound);
            }
        }

        private void PlayDeviceAlarm()
        {
            if (!_viewModel.AlarmAcknowledged)
            {
                _soundSystem.Play(_viewModel.DeviceAlarmSound);
            }
        }

        private void ShowAlarmImage()
        {
            showAlarmImage.Invoke();
        }

        private void HideAlarmImage()
        {
            hideAlarmImage.Invoke();
        }
    }
}
