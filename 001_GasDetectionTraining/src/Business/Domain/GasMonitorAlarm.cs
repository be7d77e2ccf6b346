/*
 * Monitor-wide alarm states; None is zero, the value an unset field holds.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum GasMonitorAlarm
    {
        None,
        Warning,
        Error,
        Battery,
    }

}
