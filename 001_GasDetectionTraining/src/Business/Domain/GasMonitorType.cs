/*
 * Monitor models sent in announcements by member name, which makes the member names part of the
 * message format.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum GasMonitorType
    {
        Pac5500,
        Pac6000,
        Pac6500,
        Pac7000,
        Pac8000,
        Pac8500,
        Xam2500,
        Xam2800,
        Xam5000,
        Xam5600,
        Xam5800,
        Xam7000,
        Xam3500,
        Xam8000,
    }
}
