/*
 * Checks demo playback through the phone's Demo tab and directly through DemoModule, and checks
 * how the student device screen turns sensor and monitor alarms into sounds. The DemoModule test
 * puts each GasValueChanged into a blocking queue and reads the first four values. The alarm test
 * drives GasMonitorStudentViewModel on the phone's main thread and reads the sound lines the phone
 * prints in fixed time windows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GasDetectionTraining.Business;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.ViewModels;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class DemoTests
    {
        [Fact]
        public void A_demo_monitor_plays_its_scenario_on_the_device_screen_until_closed()
        {
            using (var phone = new PhoneSession())
            {
                phone.Accept();
                var monitors = phone.Touch("tap Demo");
                Assert.Contains("X-am 2500 - CH4, O2, H2S, CO", monitors);
                Assert.Contains("X-am 3500 - CH4, O2, CO, H2S", monitors);

                // The screen after three seconds differs from the one at the start only if the
                // demo keeps updating it while it plays.
                var started = phone.Touch("tap X-am 2500");
                var played = phone.Touch("wait 3");

                foreach (var gas in new[] { "CH₄", "O₂", "H₂S", "CO" })
                {
                    Assert.Contains(gas, played);
                }
                Assert.NotEqual(started, played);
                // Closing the device screen goes back to the demo's monitor list.
                Assert.StartsWith("== Demo ==", phone.Touch("tap image: close"));
            }
        }

        [Fact]
        public void The_demo_starts_each_gas_at_its_start_value_and_steps_to_each_phase_target_inside_its_domain()
        {
            var monitor = new GasMonitor { Type = GasMonitorType.Pac5500 }.AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);
            var scenario = new Scenario();
            scenario.Phases.Add(new ScenarioPhase { Duration = TimeSpan.FromMilliseconds(500), Values = new Dictionary<Gas, decimal> { { Gas.CO, 10m } } });
            scenario.Phases.Add(new ScenarioPhase { Duration = TimeSpan.FromSeconds(2), Values = new Dictionary<Gas, decimal> { { Gas.CO, 40m } } });
            // 100000 lies above the domain's range, so the assertion below expects the domain
            // maximum in its place.
            scenario.Phases.Add(new ScenarioPhase { Duration = TimeSpan.FromSeconds(1), Values = new Dictionary<Gas, decimal> { { Gas.CO, 100000m } } });
            var values = new BlockingCollection<Tuple<decimal, SensorAlarm>>();
            var demo = new DemoModule();
            demo.GasValueChanged += (gas, value, alarm) => values.Add(Tuple.Create(value, alarm));

            demo.StartScenario(monitor, scenario);
            // Each Take waits at most 5 seconds, so a missing value makes it throw instead of
            // hanging the test.
            var played = Enumerable.Range(0, 4).Select(_ => values.Take(new CancellationTokenSource(5000).Token)).ToList();
            demo.StopScenario();

            var maximum = monitor.Type.ValueDomain(SensorType.XxsCo, Gas.CO, Unit.PPM).Maximum;
            // The asserted values start at 0 and include 20, a step before the 40 target, but not
            // the first phase's 10.
            Assert.Equal(new[] { 0m, 20m, 40m, maximum }, played.Select(p => p.Item1));
            // Alarms follow the 30 and 60 thresholds: 0 and 20 give None, 40 gives A1 and the
            // clamped maximum gives A2.
            Assert.Equal(new[] { SensorAlarm.None, SensorAlarm.None, SensorAlarm.A1, SensorAlarm.A2 }, played.Select(p => p.Item2));
        }

        [Fact]
        public void The_alarm_signal_follows_the_highest_alarm_and_acknowledging_silences_only_an_acknowledgeable_one()
        {
            using (var phone = new PhoneSession())
            {
                var xam2500 = new GasMonitor { Type = GasMonitorType.Xam2500 }
                    .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m)
                    .AddSensor(SensorType.XxsH2sLc, Gas.H2S, Unit.PPM, 5m, 10m)
                    .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m);
                var configuration = xam2500.ToDeviceConfiguration();
                // Makes A2 non-acknowledgeable for H2S and O2; the H2S A2 step below relies on
                // this for AcknowledgeAlarm to refuse.
                configuration.Gases.Where(g => g.Gas != Gas.CO).Apply(g => g.IsA2Acknowledgeable = false);
                GasMonitorStudentViewModel screen = null;
                // What the alarm loop signals in full cycles after a change: the cycle in flight
                // when the change comes still ends as it began, so its output is dropped.
                string SignalsAfter(Action change)
                {
                    phone.Run(change);
                    Thread.Sleep(1200);
                    phone.TakePrinted();
                    Thread.Sleep(2000);
                    // The 2 second window spans about two alarm cycles, which is why the A1 count
                    // below may be anywhere from 1 to 3.
                    return phone.TakePrinted();
                }

                // Left and shown again at once, the screen still signals once a cycle.
                var a1 = SignalsAfter(() =>
                {
                    screen = new GasMonitorStudentViewModel();
                    screen.UpdateDeviceConfiguration(configuration);
                    screen.OnActivated();
                    screen.OnSuspended();
                    screen.OnActivated();
                    screen.UpdateGasValue(Gas.CO, 40m, SensorAlarm.A1);
                });
                // Splitting on the sound line gives one more piece than there are occurrences, so
                // subtracting one counts the A1 sounds.
                Assert.InRange(a1.Split("[phone] sound: Sounds/xam_a1.wav").Length - 1, 1, 3);

                // CO at A1 is acknowledgeable, so acknowledging silences it for the cycles that
                // follow.
                Assert.DoesNotContain("sound", SignalsAfter(() => screen.AcknowledgeAlarm.Execute(null)));

                var printed = SignalsAfter(() => screen.UpdateGasValue(Gas.H2S, 12m, SensorAlarm.A2));
                Assert.False(screen.AcknowledgeAlarm.CanExecute(null));
                Assert.Contains("[phone] sound: Sounds/xam_a2.wav", printed);
                // The A2 sound takes the place of the A1 sound even though CO is still at A1.
                Assert.DoesNotContain("xam_a1.wav", printed);

                // With every gas back at None, the battery monitor alarm is what the loop signals.
                Assert.Contains("[phone] sound: Sounds/xam_battery_alarm.wav", SignalsAfter(() =>
                {
                    screen.UpdateGasValue(Gas.H2S, 0m, SensorAlarm.None);
                    screen.UpdateGasValue(Gas.CO, 0m, SensorAlarm.None);
                    screen.UpdateMonitorAlarm(GasMonitorAlarm.Battery);
                }));

                phone.Run(() => screen.UpdateGasValue(Gas.O2, 18m, SensorAlarm.A1));
                // An O2 A1 alarm is expected to be non-acknowledgeable; this time the command is
                // queried on the main thread.
                Assert.False(phone.Run(() => screen.AcknowledgeAlarm.CanExecute(null)));
                // Suspends the screen on the main thread before the session is disposed.
                phone.Run(screen.OnSuspended);
            }
        }
    }
}
