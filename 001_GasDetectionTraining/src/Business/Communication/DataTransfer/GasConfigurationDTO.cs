/*
 * Per-gas settings sent in announcements: gas, unit, whether each alarm level is acknowledgeable,
 * and a value format string.
 */
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public struct GasConfigurationDTO
    {
        public Gas Gas;
        public Unit Unit;

        public bool IsA1Acknowledgeable;
        public bool IsA2Acknowledgeable;

        public string ValueFormat;
    }
}
