using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GasDetectionTraining.Business;
using GasDetectionTraining.Business.Communication;
using GasDetectionTraining.Business.Communication.DataTransfer;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Platform;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class TrainerTests
    {
        /// <summary>
        /// Ann starts a training on the X-am 2500 and leaves the wait page for the trainer screen.
        /// </summary>
        internal static string StartTraining(PhoneSession phone, bool admitStudents = false)
        {
            // The order of calls matters: consent, name, role, then monitor. Choosing the monitor
            // lands on the students screen, and Start moves on to the trainer screen.
            phone.Accept();
            phone.Touch("type Ann");
            phone.Touch("tap I am trainer");
            var students = phone.Touch("tap X-am 2500");
            return admitStudents ? students : phone.Touch("tap Start");
        }

        /// <summary>
        /// The number by which the first touchable line after the line holding text is tapped.
        /// </summary>
        internal static string NumberAfter(string screen, string text)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            // Searches from the line equal to text and takes the digits between '[' and ']' of the
            // first bracketed line. For example, "CO" followed by "[3] 0 | A1" yields "3".
            return lines.Skip(lines.IndexOf(text)).First(l => l.StartsWith("[")).Split(']')[0].TrimStart('[');
        }

        /// <summary>
        /// The actual value of a gas on the trainer screen.
        /// </summary>
        private static decimal ValueOf(string screen, string gas)
        {
            // The value sits on the second line after the line equal to the gas name. From a line
            // such as "[7] 30 | A1", the first word after "] " is taken, giving 30.
            var line = screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => l != gas).Skip(2).First();
            return decimal.Parse(line.Split("] ")[1].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// What the phone broadcasts on this machine within time, or until enough is heard.
        /// </summary>
        internal static List<ICommunicationDTO> Listen(TimeSpan time, Func<List<ICommunicationDTO>, bool> enough = null)
        {
            using (var udp = new UdpClient())
            {
                // ReuseAddress lets this listener bind the multicast port even when another socket
                // on the machine already holds it.
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udp.Client.Bind(new IPEndPoint(IPAddress.Any, NetworkConfiguration.MulticastPort));
                var received = new List<ICommunicationDTO>();
                var end = DateTime.UtcNow + time;
                // With no enough predicate, listening runs for the full time. With one, listening
                // also stops as soon as the predicate accepts what has been collected so far.
                while (DateTime.UtcNow < end && !(enough?.Invoke(received) ?? false))
                {
                    var next = udp.ReceiveAsync();
                    // Each receive may wait only for the time left. A receive that does not
                    // complete in time is abandoned, and the socket is disposed on return.
                    if (next.Wait(end - DateTime.UtcNow))
                    {
                        // One datagram can carry several DTOs, so all of them are kept.
                        received.AddRange(DtoSerializer.Deserialize(next.Result.Buffer));
                    }
                }
                return received;
            }
        }

        [Fact]
        public void Starting_a_training_sends_the_heartbeat_and_announces_it_while_students_are_admitted()
        {
            using (var phone = new PhoneSession())
            {
                // Listening starts on a background task before the training is started, so the
                // announcement sent while students are admitted is not missed. Listening stops
                // early once an announcement arrives, or after 15 seconds.
                var heard = Task.Run(() => Listen(TimeSpan.FromSeconds(15), dtos => dtos.OfType<AnnounceTrainingDTO>().Any()));
                Assert.StartsWith("== Students ==", StartTraining(phone, admitStudents: true));

                // Reading Result blocks until listening ends.
                var announcement = heard.Result.OfType<AnnounceTrainingDTO>().First();
                Assert.Contains(heard.Result, dto => dto is TrainingRunningDTO);
                Assert.Equal("Ann", announcement.Name);
                Assert.Equal(GasMonitorType.Xam2500, announcement.GasMonitorType);
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void A_gas_value_set_in_the_editor_shows_with_its_alarm()
        {
            using (var phone = new PhoneSession())
            {
                var trainer = StartTraining(phone);
                // The number found after "CO" is the touch target that opens that gas's editor.
                Assert.StartsWith("== CO ==", phone.Touch("tap " + NumberAfter(trainer, "CO")));
                phone.Touch("tap 30 | A1");

                var changed = phone.Touch("tap Send");

                Assert.Equal(30m, ValueOf(changed, "CO"));
                // The CO row must show the chosen value together with its alarm label.
                Assert.Contains($"{NumberAfter(changed, "CO")}] 30 | A1", changed);
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void A_device_alarm_sent_from_its_editor_shows_and_cancel_changes_nothing()
        {
            using (var phone = new PhoneSession())
            {
                StartTraining(phone);
                Assert.StartsWith("== Device alarm ==", phone.Touch("tap device_hint_default.png"));
                phone.Touch("tap Device failure");
                // Cancel must leave the device image in its default state, even though Device
                // failure was picked in the editor.
                Assert.Contains("image: device_failure_default.png", phone.Touch("tap Cancel"));

                phone.Touch("tap device_hint_default.png");
                phone.Touch("tap Device hint");

                Assert.Contains("image: device_hint_selected.png", phone.Touch("tap Send"));
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void Playing_a_scenario_phase_ramps_the_values_to_the_phase_and_the_next_phase_waits()
        {
            using (var phone = new PhoneSession())
            {
                StartTraining(phone);
                phone.Touch("tap Scenarios");
                phone.Touch("tap Demo scenario");
                Assert.Contains("Phase 1", phone.Touch("tap Send"));

                phone.Touch("tap image: play.png");
                // Waits 8 seconds after play. The test expects the values to have reached the
                // phase by then, with Phase 2 shown as next and the play button back.
                var played = phone.Touch("wait 8");

                Assert.Contains("Phase 2", played);
                Assert.Contains("image: play.png", played);
                Assert.Equal(8m, ValueOf(played, "CO"));
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void Jumping_to_a_phase_makes_its_values_actual_and_the_following_phase_next()
        {
            using (var phone = new PhoneSession())
            {
                StartTraining(phone);
                phone.Touch("tap Scenarios");
                phone.Touch("tap Demo scenario");
                phone.Touch("tap Send");
                Assert.StartsWith("== Phases ==", phone.Touch("tap Phases"));
                // Only the selection is made here; the jump happens on Send.
                phone.Touch("tap Phase 5");

                var jumped = phone.Touch("tap Send");

                Assert.Contains("Phase 6", jumped);
                Assert.Equal(35m, ValueOf(jumped, "CH4"));
                phone.Touch("tap Phases");
                // Send with nothing chosen must keep the Phases screen open, so Cancel is needed
                // to leave it.
                Assert.StartsWith("== Phases ==", phone.Touch("tap Send"));
                phone.Touch("tap Cancel");
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void Finishing_returns_to_the_monitors_and_stops_the_heartbeat()
        {
            using (var phone = new PhoneSession())
            {
                StartTraining(phone);

                Assert.StartsWith("== Choose a monitor ==", phone.Touch("tap Finish"));
                // Listening starts only after Finish returned, so any DTO heard in these 4 seconds
                // would mean the heartbeat is still running.
                Assert.Empty(Listen(TimeSpan.FromSeconds(4)));
            }
        }

        /// <summary>
        /// Serves as both the TCP listener and the UDP broadcaster, and does nothing. The events
        /// start with empty handlers, so raising them never meets null. Connect hands a trainee to
        /// the subscriber as if a connection had been accepted.
        /// </summary>
        private class NoNetwork : ITcpListener, IUdpBroadcaster
        {
            public event Action<ITcpConnection> NewConnection = c => { };
            public event Action<string, byte[]> ReceivedData = (a, d) => { };
            public bool IsStarted => false;
            public void Listen(int port) { }
            public void Start(string ip, int port) { }
            public Task SendAsync(byte[] data) => Task.CompletedTask;
            public void Stop() { }
            public void Dispose() { }
            public void Connect(ITcpConnection trainee) => NewConnection(trainee);
        }

        /// <summary>
        /// A trainee's connection whose sends complete at once, or when released after Hold.
        /// </summary>
        private class Trainee : ITcpConnection
        {
            /// <summary>
            /// Starts completed through the constructor, so sends finish at once. Hold swaps in a
            /// pending source, and Release completes it. Release without an earlier Hold would call
            /// SetResult twice and throw.
            /// </summary>
            private TaskCompletionSource<bool> _sending = new TaskCompletionSource<bool>();
            public Trainee() => _sending.SetResult(true);
            public event Action Connected = () => { };
            public event Action ConnectionFailed = () => { };
            public event Action ConnectionClosed = () => { };
            public event Action<byte[]> ReceivedData = d => { };
            public Task<bool> ConnectAsync(string host, int port) => Task.FromResult(true);
            public Task SendAsync(byte[] data) => _sending.Task;
            public void Stop() { }
            public void Dispose() { }
            /// <summary>
            /// Raises ReceivedData with a serialized introduction, as if the student had sent it.
            /// </summary>
            public void Introduce(string name) => ReceivedData(DtoSerializer.Serialize(new IntroduceStudentDTO { Name = name }));
            public void Hold() => _sending = new TaskCompletionSource<bool>();
            public void Release() => _sending.SetResult(true);
        }

        private static (TrainerModule, GasMonitor, Scenario) ScenarioLoaded()
        {
            // Builds a Pac5500 with one CO sensor, and a scenario of three 60-second phases whose
            // CO values are 10, 20 and 40. The scenario is added to the monitor so that
            // StartScenario accepts it. Training and the scenario are started before returning.
            var monitor = new GasMonitor { Type = GasMonitorType.Pac5500 }.AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);
            var scenario = new Scenario();
            foreach (var co in new[] { 10m, 20m, 40m })
            {
                scenario.Phases.Add(new ScenarioPhase { Duration = TimeSpan.FromSeconds(60), Values = new Dictionary<Gas, decimal> { { Gas.CO, co } } });
            }
            monitor.Scenarios.Add(scenario);
            var trainer = new TrainerModule(new NoNetwork(), new NoNetwork());
            trainer.StartTraining(monitor);
            trainer.StartScenario(scenario);
            return (trainer, monitor, scenario);
        }

        [Fact]
        public void A_scenario_of_another_monitor_is_refused_and_the_scenario_state_toggles_play_and_pause()
        {
            var (trainer, _, _) = ScenarioLoaded();
            // A new Scenario is not among the monitor's scenarios, so starting it must throw.
            Assert.Throws<InvalidOperationException>(() => trainer.StartScenario(new Scenario()));

            var states = new List<ScenarioState> { trainer.ScenarioState };
            for (var i = 0; i < 3; i++)
            {
                trainer.ToggleScenarioState();
                states.Add(trainer.ScenarioState);
            }
            trainer.StopScenario();

            // A loaded scenario starts Stopped, and each toggle alternates between Playing and
            // Paused. Once stopped, toggling must throw.
            Assert.Equal(new[] { ScenarioState.Stopped, ScenarioState.Playing, ScenarioState.Paused, ScenarioState.Playing }, states);
            Assert.Throws<InvalidOperationException>(() => trainer.ToggleScenarioState());
            trainer.StopTraining();
        }

        [Fact]
        public void A_value_set_before_playing_is_kept_as_the_next_value_and_a_jump_past_the_last_phase_wraps()
        {
            var (trainer, _, scenario) = ScenarioLoaded();
            var next = new List<decimal>();
            var phases = new List<int>();
            // Only values raised for the Next phase are recorded.
            trainer.GasValueChanged += (mode, gas, value, alarm) => { if (mode == PhaseMode.Next) next.Add(value); };
            trainer.PhaseChanged += phases.Add;

            // Sets the actual CO value before play. The first Next value reported is expected to
            // be this 25.
            trainer.ChangeGasValueAsync(PhaseMode.Actual, Gas.CO, 25m);
            // The jump targets the third and last phase, so there is no following phase. The test
            // expects a single PhaseChanged report carrying 1, and a last Next CO value of 25.
            trainer.JumpToPhase(scenario.Phases.Last());

            Assert.Equal(25m, next.First());
            Assert.Equal(new[] { 1 }, phases);
            Assert.Equal(25m, next.Last());
            trainer.StopScenario();
            trainer.StopTraining();
        }

        [Fact]
        public void A_second_introduction_is_ignored_and_finishing_while_a_ramp_value_is_sent_ends_the_scenario()
        {
            var network = new NoNetwork();
            var trainee = new Trainee();
            var monitor = new GasMonitor { Type = GasMonitorType.Pac5500 }.AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);
            var scenario = new Scenario();
            // A zero-length single phase, so play at once sends a ramp value for CO to the
            // trainee.
            scenario.Phases.Add(new ScenarioPhase { Duration = TimeSpan.Zero, Values = new Dictionary<Gas, decimal> { { Gas.CO, 40m } } });
            monitor.Scenarios.Add(scenario);
            var trainer = new TrainerModule(network, new NoNetwork());
            trainer.StartTraining(monitor);
            network.Connect(trainee);

            trainee.Introduce("Ben");
            trainee.Introduce("Ben");
            // The same name introduced twice must still give only one student.
            Assert.Equal("Ben", Assert.Single(trainer.Students).Name);

            trainer.StartScenario(scenario);
            // From here on, sends to the trainee stay pending. The value sent on play is therefore
            // still in flight when training stops.
            trainee.Hold();
            trainer.ToggleScenarioState();
            trainer.StopTraining();
            trainee.Release();
            // After Release the held send completes. The sleep gives its continuations time to run
            // before training is restarted.
            Thread.Sleep(500);

            trainer.StartTraining(monitor);
            trainer.StartScenario(scenario);
            // Starting the scenario again in a new training must find it Stopped, so the scenario
            // finished in the earlier run did not carry over.
            Assert.Equal(ScenarioState.Stopped, trainer.ScenarioState);
            trainer.StopTraining();
        }
    }
}
