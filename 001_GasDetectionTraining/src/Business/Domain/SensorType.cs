/*
 * Enumerates sensor kinds, numbered from zero in declaration order; inserting a member shifts
 * every later value wherever numbers rather than names are kept.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum SensorType
    {
        IrExCo2,
        CatEx125Pr,
        XxsCo,
        XxsCoLc,
        XxsCoHc,
        XxsO2,
        XxsH2sLc,
        XxsCl2,
        XxsHcn,
        XxsNh3,
        XxsNo,
        XxsNo2,
        XxsPh3,
        XxsSo2,
        XxsH2sCo,
        XxsO2Co,
        SmartPid,
        PidHC,
        SmartIrCo2,
        SmartIrEx,
        SmartCatExPr,
        XsNh3,
        XsCl2,
        XsHcn,
        XsCo,
        XsO2,
        XsSo2,
        XsH2s,
        XsNo2,
        NewCoHC,
        NewCoLC,
        NewCOCl2,
        NewH2SHC,
        NewNO2LC,
        NewO2COLC,
    }
}
