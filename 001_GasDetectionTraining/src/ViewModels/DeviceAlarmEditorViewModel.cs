/*
 * Holds a device alarm chosen in an editor, starting at Warning. ChangeDeviceAlarmTo replaces it,
 * SendDeviceAlarm raises DeviceAlarmSended with the current choice, and CancelDeviceAlarm raises
 * DeviceAlarmCanceled.
 */
using Xamarin.Forms;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;
using System;
using System.Windows.Input;
namespace GasDetectionTraining.ViewModels
{
    public class DeviceAlarmEditorViewModel: ViewModelBase
    {
        private PhaseMode _mode;
        public bool CanAlarmEditorOpened = true;

        /// <summary>
        /// Both events start with an empty handler, so the commands can invoke them without a null
        /// check.
        /// </summary>
        public event Action<GasMonitorAlarm> DeviceAlarmSended = alarm => { };
        public event Action DeviceAlarmCanceled = () => { };

        private GasMonitorAlarm _alarm;

        public DeviceAlarmEditorViewModel() : base()
        {
            Alarm = GasMonitorAlarm.Warning;
            ChangeDeviceAlarmTo = new Command<GasMonitorAlarm>(alarm =>
            {
                Alarm = alarm;
            });
            SendDeviceAlarm = new Command(() =>
            {
                DeviceAlarmSended.Invoke(Alarm);
            });
            CancelDeviceAlarm = new Command(() =>
            {
                DeviceAlarmCanceled.Invoke();
            });
        }

        public ICommand ChangeDeviceAlarmTo { get; private set; }
        public ICommand SendDeviceAlarm { get; private set; }
        public ICommand CancelDeviceAlarm { get; private set; }

        /// <summary>
        /// Mode is only stored and notified; nothing in this class reads it.
        /// </summary>
        public PhaseMode Mode { get => _mode; set => SetValue(ref _mode, value); }
        public GasMonitorAlarm Alarm { get => _alarm; set => SetValue(ref _alarm, value); }
    }
}
