/*
 * Enumerates gas kinds; messages carry them by member name, so renaming a member breaks exchange
 * with peers that use the old name.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum Gas
    {
        CH4,
        LightCH4,
        O2,
        CO,
        CO_LC,
        H2S,
        CO2,
        NO,
        NO2,
        NO2_LC,
        NH3,
        Ex,
        HCN,
        Cl2,
        VOC,
        PH3,
        SO2,
        iBut,
        C3H8,
        Pent,
        PID,
        Nona,
    }
}
