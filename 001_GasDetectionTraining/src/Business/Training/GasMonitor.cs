using System.Collections.Generic;
using System.Linq;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Training
{
    public class GasMonitor
    {
        public Creator Creator { get; set; }

        /// <summary>
        /// The type of the gas monitor, that will be displayed as such. It should match the type of the main (first?) sensor
        /// </summary>
        public GasMonitorType Type { get; set; }
        public string Name { get; set; }

        public IList<Sensor> Sensors { get; set; }

        public IList<Scenario> Scenarios { get; set; }

        public GasMonitor()
        {
            Sensors = new List<Sensor>();
            Scenarios = new List<Scenario>();
        }

        /// <summary>
        /// Sensors are unique per type: a second call with the same type adds the gas to the
        /// existing sensor. Returns this so calls can be chained.
        /// </summary>
        public GasMonitor AddSensor(SensorType sensorType, Gas gas, Unit unit, decimal a1, decimal a2)
        {
            var sensor = Sensors.FirstOrDefault(s => s.Type == sensorType);
            if (sensor == null)
            {
                // The sensor copies Type at creation, so set Type before adding sensors.
                sensor = new Sensor { DeviceType = Type, Type = sensorType };
                Sensors.Add(sensor);
            }

            sensor.AddGas(gas, unit, a1, a2);

            return this;
        }
    }
}
