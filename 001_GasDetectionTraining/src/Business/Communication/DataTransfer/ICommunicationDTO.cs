/*
 * Contract every message shares: a Type string naming its kind.
 */
using System;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public interface ICommunicationDTO
    {
        String Type { get; }
    }
}
