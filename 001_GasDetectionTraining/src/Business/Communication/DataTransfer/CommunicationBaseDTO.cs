/*
 * Gives every DTO a Type tag equal to its runtime class name.
 */
using System;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public abstract class CommunicationBaseDTO : ICommunicationDTO
    {
        public string Type => GetType().Name;
    }
}
