/*
 * Sensor alarm levels; None is zero, the value an unset field holds.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum SensorAlarm
    {
        None,
        A1,
        A2,
    }
}
