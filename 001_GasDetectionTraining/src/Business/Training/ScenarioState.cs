/*
 * Scenario playback states; Stopped is zero, the value an unset field holds.
 */
namespace GasDetectionTraining.Business.Training
{
    public enum ScenarioState
    {
        Stopped,
        Playing,
        Paused
    }
}
