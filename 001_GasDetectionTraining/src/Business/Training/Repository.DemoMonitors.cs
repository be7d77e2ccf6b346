/*
 * Builds a fixed set of ten demo gas monitors and gives each one a twelve-step demo scenario. Each
 * monitor is created with an object initializer that sets its type, display name and creator, and
 * then gets its sensors through chained AddSensor calls. Each sensor call passes a sensor type, a
 * gas, a unit and two decimal values, where the second value is always the larger one.
 * CreateScenario then takes each finished monitor with the shared translated demo name. Twelve
 * AddPhase calls follow, and each passes a dictionary that maps gases to concentrations. The
 * method returns the monitors in order, from gm to gm10.
 */
using System.Collections.Generic;

using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Resources.Translations;

namespace GasDetectionTraining.Business.Training
{
    public static partial class Repository
    {
        #region Private Method

        /// <summary>
        /// Runs straight through with no branching, loops or input, so each call yields the same
        /// ten monitors with the same sensor and phase data. Every scenario's phase dictionaries
        /// use exactly the gases its monitor was given through AddSensor, and no others. A new
        /// monitor, or a new sensor on an existing one, needs matching keys in that scenario's
        /// dictionaries to keep this pattern. Each monitor is fully built before its scenario is
        /// created, because every CreateScenario call comes after all ten AddSensor chains.
        /// </summary>
        private static List<GasMonitor> CreateDemoRepository()
        {
            // The object initializer runs before the first AddSensor call, so Type, Name and
            // Creator are already set when the sensor is added. The chain's final return value is
            // what gets stored in gm. Name is a literal display string, not a translated resource.
            var gm = new GasMonitor() { Type = GasMonitorType.Pac5500, Name = "Pac 5500", Creator = Creator.Galrodor }
                .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);

            // Same single CO sensor and the same 30 and 60 values as gm; only the monitor type and
            // display name differ.
            var gm2 = new GasMonitor() { Type = GasMonitorType.Pac6500, Name = "Pac 6500", Creator = Creator.Galrodor }
                .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);

            // The only monitor whose limits are fractional, 1.9 and 3.8. Its scenario below uses
            // matching fractional concentrations.
            var gm3 = new GasMonitor() { Type = GasMonitorType.Pac8000, Name = "Pac 8000", Creator = Creator.Galrodor }
                .AddSensor(SensorType.XxsHcn, Gas.HCN, Unit.PPM, 1.9m, 3.8m);

            // Four sensors, in the order methane (LEL), oxygen (Vol), H2S and CO. For O2 the two
            // values, 19 and 23, bracket the normal reading of 20.9 used in the scenarios, while
            // for the other gases both values lie above zero.
            var gm4 = new GasMonitor() { Type = GasMonitorType.Xam2500, Name = "X-am 2500", Creator = Creator.Galrodor }
                .AddSensor(SensorType.CatEx125Pr, Gas.LightCH4, Unit.LEL, 20m, 40m)
                .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XxsH2sLc, Gas.H2S, Unit.PPM, 5m, 10m)
                .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);

            // Same four sensor calls, with the same arguments in the same order as gm4, so only
            // the type and name tell the two monitors apart.
            var gm5 = new GasMonitor() { Type = GasMonitorType.Xam2800, Name = "X-am 2800", Creator = Creator.Galrodor }
                .AddSensor(SensorType.CatEx125Pr, Gas.LightCH4, Unit.LEL, 20m, 40m)
                .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XxsH2sLc, Gas.H2S, Unit.PPM, 5m, 10m)
                .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);

            // Same four sensors as gm4, but CO is added before H2S. The phase dictionaries look
            // gases up by key, so this order change does not affect how scenario values pair with
            // sensors.
            var gm6 = new GasMonitor() { Type = GasMonitorType.Xam3500, Name = "X-am 3500", Creator = Creator.Galrodor }
                .AddSensor(SensorType.CatEx125Pr, Gas.LightCH4, Unit.LEL, 20m, 40m)
                .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m)
                .AddSensor(SensorType.XxsH2sLc, Gas.H2S, Unit.PPM, 5m, 10m);

            // The XxsH2sCo sensor type is passed twice, once for H2S and once for CO, giving two
            // sensor entries that share a type but differ in gas. The methane entry uses the
            // IrExCo2 sensor type while its gas is LightCH4 in LEL.
            var gm7 = new GasMonitor() { Type = GasMonitorType.Xam5600, Name = "X-am 5600", Creator = Creator.Galrodor }
                .AddSensor(SensorType.IrExCo2, Gas.LightCH4, Unit.LEL, 20m, 40m)
                .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XxsH2sCo, Gas.H2S, Unit.PPM, 5m, 10m)
                .AddSensor(SensorType.XxsH2sCo, Gas.CO, Unit.PPM, 30m, 60m);

            // Same sensor list and arguments as gm7, including the shared XxsH2sCo type for H2S
            // and CO.
            var gm8 = new GasMonitor() { Type = GasMonitorType.Xam5800, Name = "X-am 5800", Creator = Creator.Galrodor }
                .AddSensor(SensorType.IrExCo2, Gas.LightCH4, Unit.LEL, 20m, 40m)
                .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XxsH2sCo, Gas.H2S, Unit.PPM, 5m, 10m)
                .AddSensor(SensorType.XxsH2sCo, Gas.CO, Unit.PPM, 30m, 60m);

            // Uses the Xs sensor types in place of the Xxs ones and SmartCatExPr for methane, with
            // the same gases, units and values as gm4.
            var gm9 = new GasMonitor() { Type = GasMonitorType.Xam7000, Name = "X-am 7000", Creator = Creator.Galrodor }
                .AddSensor(SensorType.SmartCatExPr, Gas.LightCH4, Unit.LEL, 20m, 40m)
                .AddSensor(SensorType.XsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XsH2s, Gas.H2S, Unit.PPM, 5m, 10m)
                .AddSensor(SensorType.XsCo, Gas.CO, Unit.PPM, 30m, 60m);

            // The largest monitor, with seven sensors. Methane is given in Unit.Vol here with 0.88
            // and 1.76, and not in LEL with 20 and 40 as on the others. CO2 has 0.5 and 1, SO2 has
            // 0.5 and 1, and PID has 50 and 100. CO is added before H2S, and both use the XxsH2sCo
            // type.
            var gm10 = new GasMonitor() { Type = GasMonitorType.Xam8000, Name = "X-am 8000", Creator = Creator.Galrodor }
                .AddSensor(SensorType.PidHC, Gas.PID, Unit.PPM, 50m, 100m)
                .AddSensor(SensorType.CatEx125Pr, Gas.LightCH4, Unit.Vol, 0.88m, 1.76m)
                .AddSensor(SensorType.IrExCo2, Gas.CO2, Unit.Vol, 0.5m, 1m)
                .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                .AddSensor(SensorType.XxsH2sCo, Gas.CO, Unit.PPM, 30m, 60m)
                .AddSensor(SensorType.XxsH2sCo, Gas.H2S, Unit.PPM, 5m, 10m)
                .AddSensor(SensorType.XxsSo2, Gas.SO2, Unit.PPM, 0.5m, 1m);

            /////////////////////////////////////
            // Demo Scenario

            #region Demo Scenario 1
            var s1 = CreateScenario(gm, Translation.ChooseScenarioEditor_Name_DemoScenario);

            // Each AddPhase call receives the value returned by the previous call, so the twelve
            // calls form one chain in the written sequence. The integer literals such as 8 are
            // converted to decimal by the Dictionary<Gas, decimal> initializer. Across the chain
            // CO runs 8, 10, 30, 35, 50, 60, 65, 80 and then falls through 50, 25, 10 to 0. It
            // therefore starts below 30, hits 30 and 60 exactly, passes 60 and returns to zero.
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 8 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 10 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 30 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 35 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 50 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 60 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 65 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 80 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 50 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 25 } });
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 10 } });
            // The closing phase brings the only gas back to zero, so the scenario ends where the
            // rise began.
            s1 = AddPhase(s1, new Dictionary<Gas, decimal>() { { Gas.CO, 0m } });

            #endregion

            #region Demo Scenario 2

            // Same twelve CO values as s1, in the same order, applied to gm2.
            var s2 = CreateScenario(gm2, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 8 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 10 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 30 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 35 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 50 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 60 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 65 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 80 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 50 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 25 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 10 } });
            s2 = AddPhase(s2, new Dictionary<Gas, decimal>() { { Gas.CO, 0m } });

            #endregion

            #region Demo Scenario 3

            var s3 = CreateScenario(gm3, Translation.ChooseScenarioEditor_Name_DemoScenario);

            // 0.0m is a decimal with one digit of scale, so formatting it gives "0.0", whereas 0m
            // gives "0". Equal decimals with different scales still compare as equal.
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 0.0m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 0.0m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 0.5m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 0.8m } });
            // 1.9 is exactly the first HCN value on gm3; the previous phases (0, 0, 0.5, 0.8) stay
            // below it.
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 1.9m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 2.5m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 3.0m } });
            // 3.8 is exactly gm3's second HCN value. The next two phases at 4.0 go above it before
            // the level drops to 2.0 and then 0.0.
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 3.8m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 4.0m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 4.0m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 2.0m } });
            s3 = AddPhase(s3, new Dictionary<Gas, decimal>() { { Gas.HCN, 0.0m } });

            #endregion

            #region Demo Scenario 4

            // Each dictionary has four keys, one for each gm4 sensor gas. A collection initializer
            // calls Add, so writing the same gas twice in one phase throws ArgumentException at
            // run time.
            var s4 = CreateScenario(gm4, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 5 }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 10 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            // Methane reaches 20, gm4's first methane value, in the same phase that CO reaches 30,
            // its first CO value.
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 25 }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 35 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            // From here on CO is 0 while methane keeps rising to 40, gm4's second methane value.
            // O2 starts dropping from 20.9 to 20.5.
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 45 }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            // Methane at 60 and 65 is above 40, while O2 falls to 19.5 and 19.4 but never below
            // gm4's lower O2 value of 19. H2S stays at 0 across all of s4.
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 60 }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 65 }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            // Every gas except O2 is back at zero, and O2 is back at 20.9, the same value as in
            // the first phase.
            s4 = AddPhase(s4, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 0 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });

            #endregion

            #region Demo Scenario 5

            // Same twelve dictionaries as s4, value for value, applied to gm5.
            var s5 = CreateScenario(gm5, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 5 }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 10 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 25 }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 35 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 45 }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 60 }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 65 }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s5 = AddPhase(s5, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 0 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });

            #endregion

            #region Demo Scenario 6

            // Same methane, O2 and CO values as s4, but H2S now varies between 0 and 4. It never
            // reaches 5, the first H2S value on gm6.
            var s6 = CreateScenario(gm6, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 5 }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 1m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 10 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 2m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 1m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 25 }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 35 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 2m } });
            // H2S peaks at 4 here, still below 5, while methane at 45 is above 40.
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 45 }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 4m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 60 }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 65 }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s6 = AddPhase(s6, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 0 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });

            #endregion

            #region Demo Scenario 7

            // Same twelve dictionaries as s6, applied to gm7. The CO and H2S keys line up with the
            // two XxsH2sCo sensor entries by gas, not by sensor type.
            var s7 = CreateScenario(gm7, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 5 }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 1m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 10 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 2m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 1m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 25 }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 35 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 2m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 45 }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 4m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 60 }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 65 }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s7 = AddPhase(s7, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 0 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });

            #endregion

            #region Demo Scenario 8

            // Same twelve dictionaries as s6 and s7, applied to gm8.
            var s8 = CreateScenario(gm8, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 5 }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 1m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 10 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 2m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 1m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 25 }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 35 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 2m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 45 }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 4m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 60 }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 65 }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s8 = AddPhase(s8, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 0 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });

            #endregion

            #region Demo Scenario 9

            // Same twelve dictionaries as s6, applied to gm9, whose sensors use the Xs types.
            var s9 = CreateScenario(gm9, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 5 }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 1m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 10 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 2m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 1m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 25 }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 35 }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 2m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 45 }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 4m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 60 }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 65 }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 40 }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 20 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });
            s9 = AddPhase(s9, new Dictionary<Gas, decimal>() { { Gas.LightCH4, 0 }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m } });

            #endregion

            #region Demo Scenario 10

            // Seven keys per phase, one for each gm10 sensor gas. The methane values are the same
            // LEL-range numbers used in s4 to s9, so they are compared with gm10's methane values
            // of 0.88 and 1.76 in Vol only if the rest of the program converts them. CO2 is 0 in
            // every phase.
            var s10 = CreateScenario(gm10, Translation.ChooseScenarioEditor_Name_DemoScenario);

            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 0m }, { Gas.LightCH4, 5 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 8 }, { Gas.H2S, 1m }, { Gas.SO2, 0m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 3m }, { Gas.LightCH4, 10 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 2m }, { Gas.SO2, 0m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 10 }, { Gas.LightCH4, 20 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 30 }, { Gas.H2S, 1m }, { Gas.SO2, 0m } });
            // SO2 reaches 1, which equals gm10's second SO2 value, and stays at 1 for three
            // phases.
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 15 }, { Gas.LightCH4, 25 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 35 }, { Gas.H2S, 0m }, { Gas.SO2, 1m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 35 }, { Gas.LightCH4, 35 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 10 }, { Gas.H2S, 0m }, { Gas.SO2, 1m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 32 }, { Gas.LightCH4, 40 }, { Gas.CO2, 0m }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 2m }, { Gas.SO2, 1m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 37 }, { Gas.LightCH4, 45 }, { Gas.CO2, 0m }, { Gas.O2, 20.4m }, { Gas.CO, 0 }, { Gas.H2S, 4m }, { Gas.SO2, 0m } });
            // PID at 55 is above its first value of 50 but below 100. This is the highest PID
            // reading in s10.
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 55 }, { Gas.LightCH4, 60 }, { Gas.CO2, 0m }, { Gas.O2, 19.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m }, { Gas.SO2, 0m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 28 }, { Gas.LightCH4, 65 }, { Gas.CO2, 0m }, { Gas.O2, 19.4m }, { Gas.CO, 0 }, { Gas.H2S, 0m }, { Gas.SO2, 0m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 17 }, { Gas.LightCH4, 40 }, { Gas.CO2, 0m }, { Gas.O2, 20.5m }, { Gas.CO, 0 }, { Gas.H2S, 1m }, { Gas.SO2, 0m } });
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 10 }, { Gas.LightCH4, 20 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m }, { Gas.SO2, 0m } });
            // Unlike the other scenarios, the last phase does not zero every gas: PID is still 2
            // and O2 is 20.9.
            s10 = AddPhase(s10, new Dictionary<Gas, decimal>() { { Gas.PID, 2 }, { Gas.LightCH4, 0 }, { Gas.CO2, 0m }, { Gas.O2, 20.9m }, { Gas.CO, 0 }, { Gas.H2S, 0m }, { Gas.SO2, 0m } });

            #endregion

            //////////////////////////////////////

            return new List<GasMonitor>
            {
                gm, gm2, gm3, gm4, gm5, gm6, gm7, gm8, gm9, gm10
            };
        }

        #endregion
    }
}
