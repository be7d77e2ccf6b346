/*
 * Message carrying only a name beside the inherited type tag.
 */
namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class IntroduceStudentDTO : CommunicationBaseDTO
    {
        public string Name { get; set; }
    }
}
