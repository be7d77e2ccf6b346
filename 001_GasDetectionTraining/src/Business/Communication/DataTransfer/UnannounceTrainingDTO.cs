/*
 * Broadcast message with no fields of its own, only Id and type tag.
 */
namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class UnannounceTrainingDTO : BroadcastBaseDTO
    {
    }
}
