/*
 * Message whose only payload is a monitor-wide alarm state.
 */
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class ChangeMonitorAlarmValueDTO : CommunicationBaseDTO
    {
        public GasMonitorAlarm Value { get; set; }
    }
}
