/*
 * Enumerates device base families, each numbered from zero in declaration order.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum DeviceBaseType
    {
        Xam,
        Xam2800And5800,
        Pac,
        PacFl,
        Xam7000,
        Xam8000and3500,
    }
}
