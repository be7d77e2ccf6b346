/*
 * Pins the domain layer's value rules: how ValueDomain fits a value, which alarm limits it
 * accepts, which gas a sensor type measures, and how From maps a value to an alarm both for a
 * rising gas and for oxygen, which alarms on both sides of its neutral 20.9.
 */
using System;
using GasDetectionTraining.Business.Domain;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class DomainTests
    {
        [Fact]
        public void Fit_clamps_snaps_to_the_increment_and_pulls_the_uncertainty_band_to_neutral()
        {
            var domain = new ValueDomain(100m, 0.5m, 1m, 20m, 40m);

            Assert.Equal(100m, domain.Fit(250m));
            Assert.Equal(0m, domain.Fit(-3m));
            // With increment 0.5, 20.4 goes to 20.5; 0.5 goes to 0 while 1 stays 1, so values
            // inside the band of 1 fall to the neutral 0.
            Assert.Equal(20.5m, domain.Fit(20.4m));
            Assert.Equal(0m, domain.Fit(0.5m));
            Assert.Equal(1m, domain.Fit(1m));
        }

        [Fact]
        public void The_xam8000_low_concentration_co_sensor_measures_co()
        {
            Assert.Equal(new[] { Gas.CO }, GasMonitorType.Xam8000.SupportedGases(SensorType.XxsCoLc).Keys);
        }

        [Fact]
        public void A_domain_whose_alarm_does_not_fit_is_refused()
        {
            // An A1 limit of 20.5 does not fit the increment of 1, so the constructor is expected
            // to throw.
            Assert.Throws<ArgumentException>(() => new ValueDomain(100m, 1m, 0m, 20.5m, 40m));
        }

        [Theory]
        [InlineData(0, 29, SensorAlarm.None)]
        [InlineData(0, 30, SensorAlarm.A1)]
        [InlineData(0, 60, SensorAlarm.A2)]
        public void From_a_rising_gas_alarms_upward(decimal neutral, decimal value, SensorAlarm expected)
        {
            Assert.Equal(expected, neutral.From(30m, 60m, value));
        }

        [Theory]
        [InlineData(20.9, SensorAlarm.None)]
        [InlineData(19, SensorAlarm.A1)]
        [InlineData(17, SensorAlarm.A1)]
        [InlineData(23, SensorAlarm.A2)]
        public void From_oxygen_alarms_below_and_above_neutral(decimal value, SensorAlarm expected)
        {
            // With a neutral of 20.9, both 19 and 17 lie below it and give A1, while 23 above it
            // gives A2.
            Assert.Equal(expected, 20.9m.From(19m, 23m, value));
        }
    }
}
