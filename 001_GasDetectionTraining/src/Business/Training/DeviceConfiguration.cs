/*
 * Plain data holders describing a monitor's type and, for each measured gas, its unit, display
 * format and whether each of its two alarm levels can be acknowledged.
 */
using System;
using System.Collections.Generic;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Extensions;

namespace GasDetectionTraining.Business.Training
{
    public class DeviceConfiguration
    {   
        public GasMonitorType Type { get; set; }
        /// <summary>
        /// ToDeviceConfiguration fills this with every gas across all sensors, in sensor order.
        /// </summary>
        public IEnumerable<GasConfiguration> Gases { get; set; }
    }

    public class GasConfiguration
    {
        public Gas Gas { get; set; }
        public Unit Unit { get; set; }
        public bool IsA1Acknowledgeable { get; set; }
        public bool IsA2Acknowledgeable { get; set; }

        // The precision
        public string ValueFormat { get; set; }

    }
}
