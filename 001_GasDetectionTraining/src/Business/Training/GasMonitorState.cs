/*
 * Tracks the current reading and alarm level for each gas of a monitor during a session. The
 * constructor starts every gas at its sensor's neutral value with no alarm. Set stores a reading
 * and recomputes its alarm from the sensor's Neutral, A1 and A2 values. GetAlarm computes the same
 * alarm for a value without storing it.
 */
using System.Collections.Generic;
using System.Linq;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Training
{
    public class GasMonitorState
    {
       private readonly Dictionary<Gas, GasValues> _gasValues;

       public GasMonitorState(GasMonitor monitor)
       {
            Monitor = monitor;
            // ToDictionary throws if two sensors list the same gas, so each gas must appear only
            // once across the monitor.
            _gasValues = monitor.Sensors.SelectMany(s => s.Gases)
                .ToDictionary(
                    sensor => sensor.Gas,
                    sensor => new GasValues() { Value = sensor.Neutral, Alarm = SensorAlarm.None, Sensor = sensor});
        }

        public GasMonitor Monitor { get; private set; }

        public GasValues Get(Gas gas)
        {
            // Get, Set and GetAlarm throw KeyNotFoundException for a gas the monitor does not
            // measure.
            return _gasValues[gas];
        }

        public IEnumerable<KeyValuePair<Gas, GasValues>> AllGasValues()
        {
            return _gasValues;
        }

        public SensorAlarm Set(Gas gas, decimal value)
        {
            var readValue = _gasValues[gas];
            readValue.Value = value;
            readValue.Alarm = Business.Domain.SensorAlarmExtensions.From(readValue.Sensor.Neutral, readValue.Sensor.A1, readValue.Sensor.A2, value);

            return readValue.Alarm;
        }

        public SensorAlarm GetAlarm(Gas gas, decimal value)
        {
            var readValue = _gasValues[gas];
            return Business.Domain.SensorAlarmExtensions.From(readValue.Sensor.Neutral, readValue.Sensor.A1, readValue.Sensor.A2, value);
        }

        /// <summary>
        /// Set never updates this. It is held separately from the per-gas alarms.
        /// </summary>
        public GasMonitorAlarm MonitorAlarm { get; set; }

        public class GasValues
        {
            /// <summary>
            /// The internal setters let only this assembly change readings, and callers elsewhere
            /// can only read them.
            /// </summary>
            public decimal Value { get; internal set; }
            public SensorAlarm Alarm { get; internal set; }
            public SensorGas Sensor { get; internal set; }
        }
    }
}
