/*
 * Message carrying a new value for one gas together with a sensor alarm level.
 */
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class ChangeGasValueDTO : CommunicationBaseDTO
    {
        public Gas Gas { get; set; }

        public decimal Value { get; set; }

        public SensorAlarm SensorAlarm { get; set; }
    }
}
