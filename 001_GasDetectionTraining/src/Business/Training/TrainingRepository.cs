/*
 * Holds the training data model: scenarios made of timed phases that carry gas values, sensors
 * whose gas entries take their ranges from the device type's value domain, and students and
 * sessions. The Repository helpers create a scenario, attach it to a monitor and append phases to
 * it; both return the scenario so calls can be chained. Sensor.AddGas reads DeviceType and Type,
 * so both must be set before any gas is added.
 */
using System;
using System.Collections.Generic;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Training
{
    public static partial class Repository
    {
        /// <summary>
        /// The new scenario is added to the monitor's Scenarios list before it is returned, so
        /// later phases added to it show up in the monitor without a further step.
        /// </summary>
        private static Scenario CreateScenario(this GasMonitor gasMonitor, string scenarioName)
        {
            var scenario = new Scenario()
            {
                Name = scenarioName,
                Creator = Creator.Galrodor,
            };

            gasMonitor.Scenarios.Add(scenario);

            return scenario;
        }

        /// <summary>
        /// Every phase lasts a fixed five seconds and keeps DeviceAlarm at None. The dictionary is
        /// assigned by reference, not copied, so later changes the caller makes to it also change
        /// the phase.
        /// </summary>
        private static Scenario AddPhase(this Scenario scenario, IDictionary<Gas, decimal> values)
        {
            scenario.Phases.Add(new ScenarioPhase()
            {
                Duration = TimeSpan.FromSeconds(5),
                Values = values,
            });

            return scenario;
        }
    }

    public class Scenario
    {
        public Scenario()
        {
            Phases = new List<ScenarioPhase>();
        }

        public string Name { get; set; }

        public Creator Creator { get; set; }

        public IList<ScenarioPhase> Phases { get; set; }
    }

    public class ScenarioPhase
    {
        public ScenarioPhase()
        {
            Values = new Dictionary<Gas, decimal>();
            DeviceAlarm = GasMonitorAlarm.None;
        }

        public TimeSpan Duration { get; set; }

        public IDictionary<Gas, decimal> Values { get; set; }

        public GasMonitorAlarm DeviceAlarm { get; set; }
    }

    public class Sensor
    {

        public GasMonitorType DeviceType { get; set; }

        public SensorType Type { get; set; }

        public IList<SensorGas> Gases { get; set; }

        public Sensor()
        {
            Gases = new List<SensorGas>();
        }

        public Sensor AddGas(Gas gas, Unit unit)
        {
            // This overload takes the A1 and A2 thresholds from the value domain and passes them
            // on, so the domain is looked up twice.
            var domain = DeviceType.ValueDomain(Type, gas, unit);
            return AddGas(gas, unit, domain.A1, domain.A2);
        }

        /// <summary>
        /// Range, step, neutral, digits and precision come from the domain and only A1 and A2 come
        /// from the caller. The initializer overrides the constructor defaults, but the acknowledge
        /// flags keep their constructor values.
        /// </summary>
        public Sensor AddGas(Gas gas, Unit unit, decimal a1, decimal a2)
        {
            var domain = DeviceType.ValueDomain(Type, gas, unit);
            Gases.Add(new SensorGas(gas, unit, domain.Minimum, domain.Maximum, domain.Increment)
            {
                Neutral = domain.Neutral,
                A1 = a1,
                A2 = a2,
                Digits = domain.Digits,
                Precision = domain.Precision,
            });

            // Returning the sensor lets calls chain, as in sensor.AddGas(a, u).AddGas(b, u).
            return this;
        }
    }

    public class SensorGas
    {
        /// <summary>
        /// This constructor sets no defaults, so A1, A2, Digits and the flags stay zero or false,
        /// unlike the other constructor.
        /// </summary>
        public SensorGas()
        {
        }

        public SensorGas(Gas gas, Unit unit, decimal minimum, decimal maximum, decimal increment)
        {
            Gas = gas;
            Unit = unit;
            Minimum = minimum;
            Maximum = maximum;
            Increment = increment;

            // Defaults are neutral 0, A1 1, A2 2, five digits and precision 0. The A1 alarm can be
            // acknowledged for every gas except O2, and A2 never can.
            Neutral = decimal.Zero;
            A1 = decimal.One;
            A2 = 2;
            IsA1Acknowledgeable = gas != Gas.O2;
            IsA2Acknowledgeable = false;
            Digits = 5;
            Precision = 0;
        }

        public Gas Gas { get; set; }

        public Unit Unit { get; set; }

        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; }

        public decimal Increment { get; set; }

        public decimal Neutral { get; set; }

        public decimal A1 { get; set; }

        public decimal A2 { get; set; }

        public bool IsA1Acknowledgeable { get; set; }

        public bool IsA2Acknowledgeable { get; set; }

        public int Digits { get; set; }

        public int Precision { get; set; }

    }

    public class Student
    {
        public Student(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// The name is set only through the constructor.
        /// </summary>
        public string Name { get; private set; }
    }

    public class TrainingSession
    {
        public string Name { get; set; }

        public Guid Id { get; set; }

        public string Host { get; set; }

        public DeviceConfiguration DeviceConfiguration { get; set; }

        public TrainingSession()
        {
        }
    }
}
