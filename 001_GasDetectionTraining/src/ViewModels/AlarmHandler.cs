/*
 * Plays a timed alarm pattern for the student gas monitor view. The view model's Activated event
 * starts it and its Suspended event stops it. After a cancellable 400 ms delay,
 * TaskExtensions.Cyclic runs AlarmLoop with a one-second span, and on each pass one signal routine
 * is picked from the view model's device type, monitor alarm and highest sensor alarm. Each
 * routine vibrates and plays sounds through the IDeviceCapabilities from DependencyService, and
 * raises ImageStateChanged with Alarm, Warning, Alive or Normal between delays that share one
 * cancellation token. Cancel resets the image to Normal and cancels that token; a loop that ends
 * cancelled also gets a HideAlarmImage on the UI scheduler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Extensions;
using TaskExtensions = GasDetectionTraining.Extensions.TaskExtensions;
using GasDetectionTraining.Platform;

using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    internal class AlarmHandler
    {
        /// <summary>
        /// Hooks this handler onto the view model's lifecycle, so scheduling starts and stops with
        /// the view model's own Activated and Suspended events.
        /// </summary>
        public AlarmHandler(GasMonitorStudentViewModel viewModel)
        {
            _soundSystem = DependencyService.Get<IDeviceCapabilities>();
            _viewModel = viewModel;
            _viewModel.Activated += OnActivated;
            _viewModel.Suspended += OnSuspended;
        }

        private void OnSuspended()
        {
            Cancel();
        }

        private void OnActivated()
        {
            InitScheduling();
        }

        /// <summary>
        /// Creates a new token source on every call and stores it in the shared field, so Cancel
        /// can only reach the source from the most recent call.
        /// </summary>
        internal void InitScheduling()
        {
            _alarmCancellation = new CancellationTokenSource();
            var token = _alarmCancellation.Token;
            // Both continuations take the scheduler of the calling context, so this must be called
            // from the UI thread for the image events to run there. A Cancel during the delay keeps
            // the loop from starting.
            Task.Delay(400, token).ContinueWith(p => AlarmLoop(token).ContinueWith(p1 => HideAlarmImage(), CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler.FromCurrentSynchronizationContext()),
                token, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The image goes back to Normal before cancelling, so the view is cleared even if a
        /// routine is still in a delay. The field is null afterwards, so another InitScheduling
        /// must run before Cancel is called again.
        /// </summary>
        internal void Cancel()
        {
            ImageStateChanged(ImageState.Normal);
            _alarmCancellation.Cancel();
            _alarmCancellation = null;
        }

        /// <summary>
        /// Checks run in a fixed priority order, and the first match decides the pass. For example,
        /// an Xam8000and3500 with MonitorAlarm Battery and MaxSensorAlarm A2 gets DeviceWarning,
        /// because the device checks come before the sensor checks. A PacFl with no matching alarm
        /// and no Warning gets AliveSignal. If no case matches, Task.Delay(0) ends the pass at
        /// once.
        /// </summary>
        private Task AlarmLoop(CancellationToken cancellationToken)
        {
            return TaskExtensions.Cyclic(
                TimeSpan.FromSeconds(1), token => {
                    if (_viewModel != null)
                    {
                        if (_viewModel.GasDeviceType == DeviceBaseType.Xam8000and3500 && _viewModel.MonitorAlarm == GasMonitorAlarm.Error)
                        {
                            return DeviceWarning(token);
                        }
                        if (_viewModel.GasDeviceType == DeviceBaseType.Xam8000and3500 && _viewModel.MonitorAlarm == GasMonitorAlarm.Battery)
                        {
                            return DeviceWarning(token);
                        }
                        if (_viewModel.MaxSensorAlarm == SensorAlarm.A1)
                        {
                            return A1Alarm(token);
                        }
                        if (_viewModel.MaxSensorAlarm == SensorAlarm.A2)
                        {
                            return A2Alarm(token);
                        }
                        if (_viewModel.GasDeviceType == DeviceBaseType.Xam8000and3500 && _viewModel.MonitorAlarm == GasMonitorAlarm.Warning)
                        {
                            return NoAlarmSignal(token);
                        }
                        if (_viewModel.MonitorAlarm == GasMonitorAlarm.Error)
                        {
                            return DeviceAlarm(token);
                        }
                        if (_viewModel.MonitorAlarm == GasMonitorAlarm.Battery)
                        {
                            return BatteryAlarm(token);
                        }
                    }
                    if (_viewModel.GasDeviceType == DeviceBaseType.PacFl && _viewModel.MonitorAlarm != GasMonitorAlarm.Warning)
                    {
                        return AliveSignal(token);
                    }
                    if (_viewModel.GasDeviceType == DeviceBaseType.Xam8000and3500 && _viewModel.MonitorAlarm != GasMonitorAlarm.Warning)
                    {
                        return AliveConstantLight(token);
                    }
                    return Task.Delay(0);
                },
                cancellationToken);
        }

        /// <summary>
        /// Clears the image and holds Normal for 700 ms, so a warning on these devices shows
        /// neither the alive light nor an alarm.
        /// </summary>
        private async Task NoAlarmSignal(CancellationToken cancellationToken)
        {
            HideAliveImage();
            await Task.Delay(700, cancellationToken);
        }

        /// <summary>
        /// Keeps the Alive image on. The zero delay makes the pass finish at once, and the loop's
        /// own one-second span sets the pace.
        /// </summary>
        private async Task AliveConstantLight(CancellationToken cancellationToken)
        {
            ShowAliveImage();    //Xam8000 and Xam3500
            await Task.Delay(0, cancellationToken);
        }

        /// <summary>
        /// One 300 ms flash and then the battery sound, 1000 ms in all per pass.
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
        /// Dark for 4700 ms, then Alive for 300 ms: one short blink every 5000 ms.
        /// </summary>
        private async Task AliveSignal(CancellationToken cancellationToken)
        {
            HideAliveImage();
            await Task.Delay(4700, cancellationToken);
            ShowAliveImage();
            await Task.Delay(300, cancellationToken);
        }

        /// <summary>
        /// Three 150 ms flashes after a 100 ms lead: 100 + 6×150 + 450 = 1450 ms per pass.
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

        /// <summary>
        /// Same timing as DeviceAlarm, but flashes the Warning image. HideAlarmImage sets Normal,
        /// which clears Warning as well.
        /// </summary>
        private async Task DeviceWarning(CancellationToken cancellationToken)
        {
            Vibrate();

            await Task.Delay(100, cancellationToken);
            PlayDeviceAlarm();

            ShowWarningImage();
            await Task.Delay(150, cancellationToken);
            HideAlarmImage();

            await Task.Delay(150, cancellationToken);
            ShowWarningImage();
            await Task.Delay(150, cancellationToken);
            HideAlarmImage();
            await Task.Delay(150, cancellationToken);
            ShowWarningImage();
            await Task.Delay(150, cancellationToken);
            HideAlarmImage();

            await Task.Delay(450, cancellationToken);
        }

        /// <summary>
        /// A single 300 ms flash followed by a 700 ms pause, 1000 ms per pass.
        /// </summary>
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
        /// Two 150 ms flashes after a 100 ms lead: 100 + 4×150 + 450 = 1150 ms per pass.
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
        /// Vibrates for 100 ms while the alarm is unacknowledged, and for A2 even after
        /// acknowledgement; it never vibrates on Xam7000.
        /// </summary>
        private void Vibrate()
        {
            if (_viewModel.MaxSensorAlarm == SensorAlarm.A2 || !_viewModel.AlarmAcknowledged)
            {
                if (_viewModel.GasDeviceType != DeviceBaseType.Xam7000) _soundSystem.Vibrate(100);
            }
        }

        /// <summary>
        /// Every sound stops once AlarmAcknowledged is true, unlike vibration, which continues for
        /// A2.
        /// </summary>
        private void PlayAlarm1()
        {
            if (!_viewModel.AlarmAcknowledged) _soundSystem.Play(_viewModel.AlarmSound1);
        }

        private void PlayAlarm2()
        {
            if (!_viewModel.AlarmAcknowledged) _soundSystem.Play(_viewModel.AlarmSound2);
        }

        private void PlayBatteryAlarm()
        {
            if (!_viewModel.AlarmAcknowledged) _soundSystem.Play(_viewModel.BatteryAlarmSound);
        }

        private void PlayDeviceAlarm()
        {
            if (!_viewModel.AlarmAcknowledged) _soundSystem.Play(_viewModel.DeviceAlarmSound);
        }

        private void ShowAlarmImage()
        {
            ImageStateChanged(ImageState.Alarm);
        }

        private void ShowWarningImage()
        {
            ImageStateChanged(ImageState.Warning);
        }

        /// <summary>
        /// Both hide methods send Normal, so either one clears any of Alarm, Warning or Alive.
        /// </summary>
        private void HideAlarmImage()
        {
            ImageStateChanged(ImageState.Normal);
        }

        private void ShowAliveImage()
        {
            ImageStateChanged(ImageState.Alive);
        }

        private void HideAliveImage()
        {
            ImageStateChanged(ImageState.Normal);
        }

        /// <summary>
        /// Raised without a null check, so a handler must be attached before the loop runs or
        /// Cancel is called.
        /// </summary>
        public event Action<ImageState> ImageStateChanged;

        /// <summary>
        /// Set at construction so that a Cancel before the first activation still works.
        /// InitScheduling replaces it and Cancel sets it to null.
        /// </summary>
        CancellationTokenSource _alarmCancellation = new CancellationTokenSource();

        IDeviceCapabilities _soundSystem;

        GasMonitorStudentViewModel _viewModel;
    }
}
