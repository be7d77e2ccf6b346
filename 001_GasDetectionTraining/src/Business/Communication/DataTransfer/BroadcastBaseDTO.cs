/*
 * Base for broadcast messages, adding a Guid Id to the type tag.
 */
using System;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class BroadcastBaseDTO : CommunicationBaseDTO
    {
        public Guid Id { get; set; }
    }
}
