/*
 * Two creator values, numbered from zero in declaration order.
 */
namespace GasDetectionTraining.Business.Training
{
    public enum Creator
    {
        Galrodor,
        User
    }

}
