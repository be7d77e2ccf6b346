/*
 * Broadcast message holding nothing beyond the inherited Id and type tag.
 */
namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class TrainingRunningDTO : BroadcastBaseDTO
    {
    }
}
