/*
 * Runs a demo scenario locally, with no network, by animating simulated gas readings.
 * StartScenario builds a value domain for each gas the monitor's sensors report, resets every
 * reading to its domain's neutral value and starts Play. Play loops over the scenario's phases
 * until StopScenario cancels it. Each second it moves every gas named in a phase in a straight
 * line from its current value towards the phase target, and raises GasValueChanged with the fitted
 * value and its alarm. Each emitted value is stored in _values, so the next phase starts where the
 * previous one ended.
 */
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GasDetectionTraining.Business
{
    public class DemoModule
    {
        /// <summary>
        /// Latest value and alarm per gas, written by Play and read at the start of each phase as
        /// that phase's starting point.
        /// </summary>
        private IDictionary<Gas, Tuple<decimal, SensorAlarm>> _values = new Dictionary<Gas, Tuple<decimal, SensorAlarm>>();
        private Scenario _scenario;
        private CancellationTokenSource _cancellation;
        /// <summary>
        /// Each gas must appear only once across all sensors, because ToDictionary throws on a
        /// duplicate key.
        /// </summary>
        private IDictionary<Gas, ValueDomain> _domains;

        public event Action<GasMonitorAlarm> MonitorAlarmChanged = a => { };
        public event Action<Gas, decimal, SensorAlarm> GasValueChanged = (a, b, c) => { };

        public void StartScenario(GasMonitor gasMonitor, Scenario scenario)
        {
            _scenario = scenario;

            _domains = (from sp in gasMonitor.Sensors.SelectMany(
                                  s => s.Gases.Select(
                                      g => new KeyValuePair<Gas, ValueDomain>(
                                          g.Gas,
                                          gasMonitor.Type.ValueDomain(s.Type, g.Gas, g.Unit)))
                                  )
                        select new { Gas = sp.Key, Domain = sp.Value }).ToDictionary(p => p.Gas, p => p.Domain);


            foreach (var domain in _domains)
                _values[domain.Key] = new Tuple<decimal, SensorAlarm>(domain.Value.Neutral, SensorAlarm.None);


            // A new token source per start; StopScenario cancels it, which ends the running Play
            // loop at its next check.
            _cancellation = new CancellationTokenSource();
            Play(_cancellation.Token);
        }

        

        public void StopScenario()
        {
            _cancellation.Cancel();
            _cancellation = null;
            _scenario = null;
        }

        /// <summary>
        /// Runs without being awaited, so StartScenario returns at once while this keeps ticking on
        /// one-second delays.
        /// </summary>
        private async void Play(CancellationToken cancellationToken)
        {
            // 0 for the very first phase only, so its start value is emitted once; later phases
            // start at 1 because their start value equals the previous phase's last emitted value.
            var firstIteration = 0;

            while (!cancellationToken.IsCancellationRequested)
            {

                // When the last phase ends the outer loop replays the scenario from the first
                // phase, and firstIteration stays 1.
                foreach (var phase in _scenario.Phases)
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    var iterations = (int)phase.Duration.TotalSeconds;
                    var values = _values.ToDictionary(p => p.Key, p => p.Value.Item1);
                    // Only gases named in the phase change; each must also be in _domains, or the
                    // lookup throws.
                    var deltas = phase.Values.ToDictionary(p => p.Key, p => p.Value - values[p.Key]);

                    for (var i = firstIteration; i <= iterations; i++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;

                        foreach (var value in deltas)
                        {
                            var gas = value.Key;
                            var domain = _domains[gas];
                            var delta = value.Value;
                            // A duration under one second gives iterations = 0. A later phase then
                            // skips the loop, and the first phase only emits its start value.
                            var step = i == 0 ? values[gas] : (decimal)((double)values[gas] + (double)delta / iterations * i);
                            step = _domains[gas].Fit(step);
                            // The alarm comes from From, given the domain's Neutral, A1 and A2 and
                            // the fitted value.
                            var alarm = domain.Neutral.From(domain.A1, domain.A2, step);

                            _values[gas] = new Tuple<decimal, SensorAlarm>(step, alarm);

                            GasValueChanged(gas, step, alarm);
                        }

                        await Task.Delay(1000);
                    }

                    firstIteration = 1;
                }
            }
        }
    }
}
