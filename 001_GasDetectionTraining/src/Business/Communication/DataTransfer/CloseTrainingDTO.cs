/*
 * Message with no fields beyond the type tag taken from its class name.
 */
namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class CloseTrainingDTO : CommunicationBaseDTO
    {
    }
}
