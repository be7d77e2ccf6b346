/*
 * Builds, once per process, a fixed lookup table that maps each gas monitor model to the sensors
 * it can carry, each sensor to the gases it reports, and each gas to the units it can be shown in,
 * with a ValueDomain of numeric limits for each unit. The static constructor fills the table
 * through the private DefinitionBuilder. Its chained calls write into nested dictionaries by
 * remembering the monitor, sensor and gas named most recently. The public extension methods then
 * read that table one level at a time, from monitor types down to a single ValueDomain, and the
 * deeper lookups throw for any key that was never defined. NumberOfSensorSlots works differently:
 * it answers from a switch and never reads the table.
 */
using System.Collections.Generic;

namespace GasDetectionTraining.Business.Domain
{
    /// <summary>
    /// Holds no per-instance state. Every member is static, and the lookups are extension methods
    /// on GasMonitorType, so callers write monitorType.SupportedSensors() or
    /// monitorType.ValueDomain(sensor, gas, unit).
    /// </summary>
    public static class GasMonitorTypeExtensions
    {
        /// <summary>
        /// The shared table, assigned once in the static constructor and only read by the methods
        /// below after that. Its levels run from monitor type to sensor type to gas to unit, ending
        /// in a ValueDomain. A missing key at any level makes the indexer-based lookups throw
        /// KeyNotFoundException. This is the same dictionary object the builder filled, so the
        /// inner dictionaries handed out by SupportedGases are live parts of this table.
        /// </summary>
        private static readonly IDictionary<GasMonitorType, IDictionary<SensorType, IDictionary<Gas, IDictionary<Unit, ValueDomain>>>> _definition;

        /// <summary>
        /// Runs once, before the first access to any member of the class, so no caller ever sees
        /// the table half filled. If any call in the chain threw, for instance a unit added before
        /// any gas was named, the type initializer would fail. Every later use of the class would
        /// then raise TypeInitializationException instead of returning data.
        /// </summary>
        static GasMonitorTypeExtensions()
        {
            // Each unit call files its ValueDomain under the monitor, sensor and gas named most
            // recently, so the indentation below is only layout; the call order alone decides
            // where an entry lands. Named arguments let the InVol and InLel calls list maximum
            // last, while the builder still passes it first to ValueDomain. Example: under
            // Xam2500, CatEx125Pr, C3H8, the call InVol(increment: 0.01m, uncertainty: 1, a1: 1,
            // a2: 2, maximum: 5) stores new ValueDomain(5, 0.01m, 1, 1, 2) at Unit.Vol, next to a
            // separate Unit.LEL entry for the same gas.
            _definition =
                new DefinitionBuilder()
                    .AddMonitor(GasMonitorType.Pac5500)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 500, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                    .AddMonitor(GasMonitorType.Pac6000)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 1999, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                    .AddMonitor(GasMonitorType.Pac6500)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 1999, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                    .AddMonitor(GasMonitorType.Pac7000)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 1999, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.1m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 1, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XxsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XxsNo)
                            .WhichMeasures(Gas.NO)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 0.5m, a1: 25, a2: 50)
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsPh3)
                            .WhichMeasures(Gas.PH3)
                                .InPpm(maximum: 20, increment: 0.01m, uncertainty: 0.03m, a1: 0.1m, a2: 0.2m)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                    .AddMonitor(GasMonitorType.Pac8000)
                        .WithSensor(SensorType.XxsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.1m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 1999, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 1, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XxsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XxsNo)
                            .WhichMeasures(Gas.NO)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 0.5m, a1: 25, a2: 50)
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsPh3)
                            .WhichMeasures(Gas.PH3)
                                .InPpm(maximum: 20, increment: 0.01m, uncertainty: 0.03m, a1: 0.1m, a2: 0.2m)
                    .AddMonitor(GasMonitorType.Pac8500)
                        .WithSensor(SensorType.XxsH2sCo)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsO2Co)
                            .WhichMeasuresO2()
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                    .AddMonitor(GasMonitorType.Xam2500)
                        .WithSensor(SensorType.CatEx125Pr)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                    .AddMonitor(GasMonitorType.Xam2800)
                        .WithSensor(SensorType.CatEx125Pr)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                    .AddMonitor(GasMonitorType.Xam3500)
                        .WithSensor(SensorType.CatEx125Pr)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 1, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.2m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                    .AddMonitor(GasMonitorType.Xam5000)
                        .WithSensor(SensorType.CatEx125Pr)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 1, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.1m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 1, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XxsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XxsNo)
                            .WhichMeasures(Gas.NO)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 0.5m, a1: 25, a2: 50)
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsPh3)
                            .WhichMeasures(Gas.PH3)
                                .InPpm(maximum: 20, increment: 0.01m, uncertainty: 0.03m, a1: 0.1m, a2: 0.2m)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsH2sCo)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.NewNO2LC)
                            .WhichMeasures(Gas.NO2_LC)
                                .InPpm(maximum: 50, increment: 0.02m, uncertainty: 0.04m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.NewO2COLC)
                            .WhichMeasures(Gas.CO_LC)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                            .WhichMeasuresO2()
                    .AddMonitor(GasMonitorType.Xam5600)
                        .WithSensor(SensorType.IrExCo2)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 0, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.CO2)
                                .InVol(increment: 0.01m, uncertainty: 0.2m, a1: 0.5m, a2: 1.0m, maximum: 5)
                                .InPpm(maximum: 50000, increment: 50, uncertainty: 5000, a1: 5000, a2: 10000)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.1m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 1, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XxsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XxsNo)
                            .WhichMeasures(Gas.NO)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 0.5m, a1: 25, a2: 50)
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsPh3)
                            .WhichMeasures(Gas.PH3)
                                .InPpm(maximum: 20, increment: 0.01m, uncertainty: 0.03m, a1: 0.1m, a2: 0.2m)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsH2sCo)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 0, a1: 30, a2: 60)
                        .WithSensor(SensorType.NewNO2LC)
                            .WhichMeasures(Gas.NO2_LC)
                                .InPpm(maximum: 50, increment: 0.02m, uncertainty: 0.04m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.NewO2COLC)
                            .WhichMeasures(Gas.CO_LC)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                            .WhichMeasuresO2()
                    .AddMonitor(GasMonitorType.Xam5800)
                        .WithSensor(SensorType.IrExCo2)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 0, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.CO2)
                                .InVol(increment: 0.01m, uncertainty: 0.2m, a1: 0.5m, a2: 1.0m, maximum: 5)
                                .InPpm(maximum: 50000, increment: 50, uncertainty: 5000, a1: 5000, a2: 10000)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 99.9m, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.1m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 1, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XxsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XxsNo)
                            .WhichMeasures(Gas.NO)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 0.5m, a1: 25, a2: 50)
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsPh3)
                            .WhichMeasures(Gas.PH3)
                                .InPpm(maximum: 20, increment: 0.01m, uncertainty: 0.03m, a1: 0.1m, a2: 0.2m)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsH2sCo)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 0, a1: 30, a2: 60)
                        .WithSensor(SensorType.NewNO2LC)
                            .WhichMeasures(Gas.NO2_LC)
                                .InPpm(maximum: 50, increment: 0.02m, uncertainty: 0.04m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.NewO2COLC)
                            .WhichMeasures(Gas.CO_LC)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 6, a1: 30, a2: 60)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.PidHC)
                            .WhichMeasures(Gas.PID)
                                .InPpm(maximum: 2000, increment: 0.1m, uncertainty: 0.1m, a1: 50, a2: 100)
                            .WhichMeasures(Gas.iBut)
                                .InPpm(maximum: 2000, increment: 0.1m, uncertainty: 0.1m, a1: 50, a2: 100)
                    .AddMonitor(GasMonitorType.Xam7000)
                        .WithSensor(SensorType.SmartPid)
                            .WhichMeasures(Gas.iBut)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 4, a1: 500, a2: 1000)
                            .WhichMeasures(Gas.VOC)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 4, a1: 500, a2: 1000)
                        .WithSensor(SensorType.SmartIrCo2)
                            .WhichMeasures(Gas.CO2)
                                .InVol(increment: 0.01m, uncertainty: 0.0m, a1: 0.5m, a2: 1, maximum: 5)
                        .WithSensor(SensorType.XsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.1m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XsCo)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 0, a1: 30, a2: 60)
                        .WithSensor(SensorType.XsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.4m, a1: 1, a2: 2)
                        .WithSensor(SensorType.XsH2s)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                        .WithSensor(SensorType.XsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.SmartCatExPr)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 1, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.SmartIrEx)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 1, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                    .AddMonitor(GasMonitorType.Xam8000)
                        .WithSensor(SensorType.CatEx125Pr)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 1, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCoLc)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 1, a1: 30, a2: 60)
                        .WithSensor(SensorType.XxsH2sLc)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsO2)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.2m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.PidHC)
                            .WhichMeasures(Gas.PID)
                                .InPpm(maximum: 2000, increment: 0.1m, uncertainty: 0.1m, a1: 50, a2: 100)
                            .WhichMeasures(Gas.iBut)
                                .InPpm(maximum: 2000, increment: 0.1m, uncertainty: 0.1m, a1: 50, a2: 100)
                            .WhichMeasures(Gas.VOC)
                                .InPpm(maximum: 2000, increment: 0.1m, uncertainty: 0.1m, a1: 50, a2: 100)
                        .WithSensor(SensorType.IrExCo2)
                            .WhichMeasures(Gas.CH4)
                                .InVol(increment: 1, uncertainty: 0, a1: 1, a2: 2, maximum: 100)
                            .WhichMeasures(Gas.LightCH4)
                                .InVol(increment: 0.01m, uncertainty: 0.00m, a1: 0.88m, a2: 1.76m, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Ex)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.CO2)
                                .InVol(increment: 0.01m, uncertainty: 0.2m, a1: 0.5m, a2: 1.0m, maximum: 5)
                                .InPpm(maximum: 50000, increment: 50, uncertainty: 5000, a1: 5000, a2: 10000)
                            .WhichMeasures(Gas.C3H8)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Pent)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                            .WhichMeasures(Gas.Nona)
                                .InVol(increment: 0.01m, uncertainty: 1, a1: 1, a2: 2, maximum: 5)
                                .InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                        .WithSensor(SensorType.XxsCl2)
                            .WhichMeasures(Gas.Cl2)
                                .InPpm(maximum: 20, increment: 0.05m, uncertainty: 0.05m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsHcn)
                            .WhichMeasures(Gas.HCN)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 1, a1: 1.9m, a2: 3.8m)
                        .WithSensor(SensorType.XxsNh3)
                            .WhichMeasures(Gas.NH3)
                                .InPpm(maximum: 300, increment: 1, uncertainty: 4, a1: 20, a2: 40)
                        .WithSensor(SensorType.XxsNo)
                            .WhichMeasures(Gas.NO)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 0.5m, a1: 25, a2: 50)
                        .WithSensor(SensorType.XxsNo2)
                            .WhichMeasures(Gas.NO2)
                                .InPpm(maximum: 50, increment: 0.1m, uncertainty: 0.4m, a1: 5, a2: 10)
                        .WithSensor(SensorType.XxsPh3)
                            .WhichMeasures(Gas.PH3)
                                .InPpm(maximum: 20, increment: 0.01m, uncertainty: 0.03m, a1: 0.1m, a2: 0.2m)
                        .WithSensor(SensorType.XxsSo2)
                            .WhichMeasures(Gas.SO2)
                                .InPpm(maximum: 100, increment: 0.1m, uncertainty: 0.2m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.XxsH2sCo)
                            .WhichMeasures(Gas.H2S)
                                .InPpm(maximum: 200, increment: 0.1m, uncertainty: 1, a1: 5, a2: 10)
                           .WhichMeasures(Gas.CO)
                               .InPpm(maximum: 2000, increment: 1, uncertainty: 0, a1: 30, a2: 60)
                       .WithSensor(SensorType.NewNO2LC)
                            .WhichMeasures(Gas.NO2_LC)
                                .InPpm(maximum: 50, increment: 0.02m, uncertainty: 0.04m, a1: 0.5m, a2: 1)
                        .WithSensor(SensorType.NewO2COLC)
                            .WhichMeasures(Gas.CO_LC)
                                .InPpm(maximum: 2000, increment: 1, uncertainty: 1, a1: 30, a2: 60)
                            .WhichMeasuresO2()
                        .WithSensor(SensorType.XxsCoHc)
                            .WhichMeasures(Gas.CO)
                                .InPpm(maximum: 10000, increment: 5, uncertainty: 10, a1: 600, a2: 1200)
                    .Create();
        }

        /// <summary>
        /// Lists every monitor model for which AddMonitor was called in the static constructor. The
        /// KeyCollection returned is a view over the shared table rather than a snapshot, and as an
        /// ICollection it rejects Add and Remove with NotSupportedException. NumberOfSensorSlots
        /// has a case for each of these models, but nothing in the code ties the two lists
        /// together.
        /// </summary>
        public static ICollection<GasMonitorType> SupportedTypes()
        {
            return _definition.Keys;
        }

        /// <summary>
        /// Returns the sensor types defined for one monitor, read from the second level of the
        /// table. An unknown monitor throws KeyNotFoundException from the indexer rather than
        /// giving an empty sequence. A sensor added twice for one monitor appears only once here,
        /// because it is a single dictionary key.
        /// </summary>
        public static IEnumerable<SensorType> SupportedSensors(this GasMonitorType gasMonitorType)
        {
            return _definition[gasMonitorType].Keys;
        }

        /// <summary>
        /// Returns how many sensors the model can hold at once. The value comes from the switch
        /// below and not from the table, so the number of supported sensor types and the number of
        /// slots are unrelated. For example, Xam8000 lists many more than seven sensor types in the
        /// table, but this method returns 7 for it.
        /// </summary>
        public static uint NumberOfSensorSlots(this GasMonitorType gasMonitorType)
        {
            // Cases are grouped by slot count, and stacked case labels fall through to the shared
            // return. Xam3500 and Xam5800 each have their own case that returns 4, the same value
            // as the group above them.
            switch (gasMonitorType)
            {
                // The six Pac models all return 1.
                case GasMonitorType.Pac5500:
                case GasMonitorType.Pac6000:
                case GasMonitorType.Pac6500:
                case GasMonitorType.Pac7000:
                case GasMonitorType.Pac8000:
                case GasMonitorType.Pac8500:
                    return 1;

                // Xam2500, Xam2800, Xam5000 and Xam5600 share the value 4.
                case GasMonitorType.Xam2500:
                case GasMonitorType.Xam2800:
                case GasMonitorType.Xam5000:
                case GasMonitorType.Xam5600:
                    return 4;
                case GasMonitorType.Xam3500:
                    return 4;
                case GasMonitorType.Xam5800:
                    return 4;
                // Example: GasMonitorType.Xam7000 matches here and returns 5, while Xam8000 below
                // returns 7.
                case GasMonitorType.Xam7000:
                    return 5;
                case GasMonitorType.Xam8000:
                    return 7;
            }

            // Reached by any GasMonitorType value without a case above, including an integer cast
            // to the enum that names no member. The method then returns 0 and raises no exception,
            // unlike the table lookups in this class.
            return 0;
        }

        /// <summary>
        /// Returns the map from gas to units for one sensor on one monitor. This is the dictionary
        /// stored in the table, not a copy. Its keys list the gases, and each value already holds
        /// that gas's units and ValueDomains. Example: (Pac8500, XxsO2Co) gives two gases: O2 with
        /// only Unit.Vol and CO with only Unit.PPM.
        /// </summary>
        public static IDictionary<Gas, IDictionary<Unit, ValueDomain>> SupportedGases(this GasMonitorType gasMonitorType,
            SensorType sensorType)
        {
            // Either index throws KeyNotFoundException if the monitor is unknown or the sensor was
            // not defined for that monitor. It does not help that the sensor exists for another
            // monitor, because each monitor owns a separate sensor map filled by its own
            // WithSensor calls.
            return _definition[gasMonitorType][sensorType];
        }

        /// <summary>
        /// Returns the units in which one gas can be expressed on this sensor, which tells a caller
        /// which unit arguments ValueDomain will accept. Example: (Xam2500, CatEx125Pr, Gas.Ex)
        /// yields only LEL, and (Xam2500, CatEx125Pr, Gas.LightCH4) yields Vol and LEL. Any O2
        /// entry yields Vol alone, because WhichMeasuresO2 stores nothing else.
        /// </summary>
        public static IEnumerable<Unit> SupportedUnits(this GasMonitorType gasMonitorType, SensorType sensorType,
            Gas gas)
        {
            // Three chained indexers, each of which throws KeyNotFoundException on a missing key.
            // The result is a live key view over the unit map, not a copy.
            return _definition[gasMonitorType][sensorType][gas].Keys;
        }

        /// <summary>
        /// Fetches the numeric limits for one combination of monitor, sensor, gas and unit, the
        /// deepest level of the table. Example: (Xam7000, XsCo, Gas.CO, Unit.PPM) returns the
        /// ValueDomain built from maximum 2000, increment 1, uncertainty 0, a1 30, a2 60. The
        /// object returned is the instance held in the table, so every call with the same keys gets
        /// that same instance.
        /// </summary>
        public static ValueDomain ValueDomain(this GasMonitorType gasMonitorType, SensorType sensorType, Gas gas,
            Unit unit)
        {
            // Asking for a unit the gas lacks, such as Unit.PPM for O2, throws
            // KeyNotFoundException. Calling SupportedUnits first shows which units exist.
            return _definition[gasMonitorType][sensorType][gas][unit];
        }

        /// <summary>
        /// Fluent builder used only by the static constructor. It keeps a cursor made of the
        /// current monitor, sensor and gas, and every call writes beneath that cursor. The calls
        /// must therefore come in this order: AddMonitor, then WithSensor, then WhichMeasures or
        /// WhichMeasuresO2, then the unit methods. Each method returns this, which lets the whole
        /// table be written as one expression.
        /// </summary>
        private class DefinitionBuilder
        {
            /// <summary>
            /// The table being filled. Create hands out this same instance, so after Create the
            /// builder and the class field refer to one dictionary.
            /// </summary>
            private readonly IDictionary<GasMonitorType, IDictionary<SensorType, IDictionary<Gas, IDictionary<Unit, ValueDomain>>>> _definition =
                new Dictionary<GasMonitorType, IDictionary<SensorType, IDictionary<Gas, IDictionary<Unit, ValueDomain>>>>();

            /// <summary>
            /// Cursor fields. Each starts at its type's default value and is moved only by
            /// AddMonitor, WithSensor and WhichMeasures. The unit methods read all three to decide
            /// where to write.
            /// </summary>
            private GasMonitorType _gasMonitorType;
            /// <summary>
            /// Still points at the previous sensor after AddMonitor moves to a new monitor. A
            /// WhichMeasures or unit call made straight after AddMonitor would look up that old
            /// sensor under the new, empty monitor map and throw KeyNotFoundException.
            /// </summary>
            private SensorType _sensorType;
            /// <summary>
            /// Likewise still points at the previous sensor's gas after WithSensor. A unit call
            /// made before the next WhichMeasures would index the new, empty gas map with it and
            /// throw KeyNotFoundException.
            /// </summary>
            private Gas _gas;

            /// <summary>
            /// Starts a new monitor and moves the cursor to it. Assigning through the indexer
            /// replaces any earlier entry, so naming the same monitor a second time would discard
            /// every sensor recorded for it before.
            /// </summary>
            public DefinitionBuilder AddMonitor(GasMonitorType gasMonitorType)
            {
                // The cursor is moved before the map is created, so the indexer on the next line
                // and every later call address this monitor. If WithSensor were called before any
                // AddMonitor, it would look up the enum's default value in an empty table and
                // throw.
                _gasMonitorType = gasMonitorType;
                _definition[_gasMonitorType] = new Dictionary<SensorType, IDictionary<Gas, IDictionary<Unit, ValueDomain>>>();
                return this;
            }

            /// <summary>
            /// Adds a sensor under the current monitor and moves the sensor cursor to it. The gas
            /// cursor is not reset, which is why WhichMeasures must follow before any unit call.
            /// </summary>
            public DefinitionBuilder WithSensor(SensorType sensorType)
            {
                _sensorType = sensorType;
                // A fresh, empty gas map is assigned even when the sensor already exists for this
                // monitor, so the later WithSensor wins. Example: Xam8000 adds XxsNo2 twice, first
                // with NO2 uncertainty 0.2 and later with 0.4. Only the second survives, so
                // ValueDomain(Xam8000, XxsNo2, Gas.NO2, Unit.PPM) is built with uncertainty 0.4.
                // XxsSo2 is also added twice for Xam8000, with equal values both times.
                _definition[_gasMonitorType][_sensorType] = new Dictionary<Gas, IDictionary<Unit, ValueDomain>>();
                return this;
            }

            /// <summary>
            /// Adds a gas under the current sensor, starting with no units, and moves the gas
            /// cursor to it. A second call with the same gas for the same sensor drops the units
            /// given before.
            /// </summary>
            public DefinitionBuilder WhichMeasures(Gas gas)
            {
                _gas = gas;
                // Throws KeyNotFoundException if WithSensor has not yet been called for the
                // current monitor, because the sensor lookup finds nothing there.
                _definition[_gasMonitorType][_sensorType][_gas] = new Dictionary<Unit, ValueDomain>();
                return this;
            }

            /// <summary>
            /// Records the parts-per-million domain for the current gas. The parameters go to
            /// ValueDomain in the order they are declared: maximum, increment, uncertainty, a1, a2.
            /// </summary>
            public DefinitionBuilder InPpm(decimal maximum, decimal increment, decimal uncertainty, decimal a1,
                decimal a2)
            {
                // Writing under Unit.PPM replaces any earlier PPM entry for this gas but keeps its
                // Vol and LEL entries. Example: for IrExCo2, CO2 first gets InVol with maximum 5
                // and then InPpm with maximum 50000, so the two units sit side by side under the
                // same gas.
                _definition[_gasMonitorType][_sensorType][_gas][Unit.PPM] = new ValueDomain(maximum, increment, uncertainty, a1, a2);
                return this;
            }

            /// <summary>
            /// Records the volume domain for the current gas under Unit.Vol. Unlike InPpm, maximum
            /// comes last and defaults to 100 when a caller leaves it out. The calls in the static
            /// constructor pass it by name.
            /// </summary>
            public DefinitionBuilder InVol(decimal increment, decimal uncertainty, decimal a1, decimal a2, decimal maximum = 100m)
            {
                // The arguments are reordered here so that ValueDomain still receives maximum
                // first. For example, InVol(increment: 1, uncertainty: 1, a1: 1, a2: 2, maximum:
                // 100) becomes new ValueDomain(100, 1, 1, 1, 2).
                _definition[_gasMonitorType][_sensorType][_gas][Unit.Vol] = new ValueDomain(maximum, increment, uncertainty, a1, a2);
                return this;
            }

            /// <summary>
            /// Records the Unit.LEL domain for the current gas, with the same parameter layout and
            /// default maximum as InVol.
            /// </summary>
            public DefinitionBuilder InLel(decimal increment, decimal uncertainty, decimal a1, decimal a2, decimal maximum = 100m)
            {
                // Example: InLel(increment: 1, uncertainty: 2, a1: 20, a2: 40, maximum: 100)
                // stores new ValueDomain(100, 1, 2, 20, 40) under Unit.LEL, next to any Unit.Vol
                // entry for the same gas.
                _definition[_gasMonitorType][_sensorType][_gas][Unit.LEL] = new ValueDomain(maximum, increment, uncertainty, a1, a2);
                return this;
            }

            /// <summary>
            /// Adds Gas.O2 under the current sensor with a single fixed Unit.Vol domain, so the
            /// table gives O2 the same range on every monitor. No unit call is needed after it.
            /// </summary>
            public DefinitionBuilder WhichMeasuresO2()
            {
                // Calling WhichMeasures moves the gas cursor to O2 and creates its empty unit map,
                // which the next line fills. A unit call chained after this method would therefore
                // also land on O2. That is why the chain can name another gas either before or
                // after it, as XxsO2Co and NewO2COLC do.
                WhichMeasures(Gas.O2);
                // This is the only place in the builder that uses the eight-argument ValueDomain
                // constructor. The same constant values apply to every sensor that measures O2, so
                // changing them here changes all monitors at once.
                _definition[_gasMonitorType][_sensorType][_gas][Unit.Vol] = new ValueDomain(25, 0.1m, 21.2m, 19, 23, 0, 20.9m, 20.5m);
                return this;
            }

            /// <summary>
            /// Returns the filled table itself. Nothing is frozen or copied, so any builder calls
            /// made after Create would still change the dictionary the class keeps.
            /// </summary>
            public IDictionary<GasMonitorType, IDictionary<SensorType, IDictionary<Gas, IDictionary<Unit, ValueDomain>>>> Create()
            {
                return _definition;
            }
        }
    }
}
