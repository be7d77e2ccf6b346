/*
 * These extensions flatten a monitor's sensors into the gases they measure. One builds a
 * DeviceConfiguration from them, and the other builds a comma-separated, localized list of gas
 * names for display. Both walk the sensors in list order, then each sensor's gases.
 */
using System.Linq;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Extensions;

namespace GasDetectionTraining.Business.Training
{
    public static class GasMonitorExtensions
    {
        public static DeviceConfiguration ToDeviceConfiguration(this GasMonitor gasMonitor)
        {
            // ToList takes a snapshot, so later changes to the monitor's sensors do not show up in
            // the returned configuration.
            return new DeviceConfiguration {
                Type = gasMonitor.Type,
                Gases = gasMonitor.Sensors.SelectMany(s => s.Gases)
                      .Select(g => new GasConfiguration() {
                         Gas = g.Gas , Unit = g.Unit, ValueFormat = g.Precision.PrecisionNumberFormat(),
                         IsA1Acknowledgeable = g.IsA1Acknowledgeable, IsA2Acknowledgeable = g.IsA2Acknowledgeable
                     })
                     .ToList()
            };
        }

        public static string MeasuredGasesDescription(this GasMonitor gasMonitor)
        {
            // A monitor with no sensors or gases yields an empty string.
            return string.Join(", ", gasMonitor.Sensors.SelectMany(s => s.Gases).Select(g =>
            {
                var desc = g.Gas.LocalizedString();
                // Only LightCH4 measured in Unit.Vol gets the localized unit appended in
                // parentheses. Other gases show their name alone.
                if (g.Gas == Gas.LightCH4 && g.Unit == Unit.Vol)
                {
                    desc += $" ({Unit.Vol.LocalizedString()})";
                }

                return desc;
            }));
        }
    }
}
