/*
 * Two phase modes, numbered from zero in declaration order.
 */
namespace GasDetectionTraining.Business.Training
{
    public enum PhaseMode { Actual, Next }
}
