/*
 * Checks the student side of a training with a StudentModule built on the phone's main thread next
 * to the trainer screens: finding an announced session, joining, receiving values and leaving.
 * Eventually polls a value on the main thread, Join starts the trainer and connects a student, and
 * the screen tests end with the student stopping and the trainer finishing. The last test swaps
 * the network for an in-memory class that turns each broadcast DTO into a received UDP packet, so
 * announcement handling is checked without sockets or waiting.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GasDetectionTraining.Business;
using GasDetectionTraining.Business.Communication;
using GasDetectionTraining.Business.Communication.DataTransfer;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Droid;
using GasDetectionTraining.Platform;
using GasDetectionTraining.ViewModels;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class StudentTests
    {
        /// <summary>
        /// Reads on the main thread up to 40 times, 250 ms apart, so for about 10 seconds; it
        /// returns the last read even if done never held, and leaves the failure to the caller's
        /// assertion.
        /// </summary>
        private static T Eventually<T>(PhoneSession phone, Func<T> read, Func<T, bool> done)
        {
            var value = default(T);
            for (var i = 0; i < 40 && !done(value = phone.Run(read)); i++)
            {
                Thread.Sleep(250);
            }
            return value;
        }

        /// <summary>
        /// Ann's training runs on the phone; Ben's StudentModule, on the Droid services, finds it
        /// and joins.
        /// </summary>
        private static (StudentModule, TrainingSession) Join(PhoneSession phone)
        {
            TrainerTests.StartTraining(phone, admitStudents: true);
            StudentModule student = null;
            phone.Run(() =>
            {
                // The module is built and starts listening on the phone's main thread.
                student = new StudentModule(new UdpBroadcaster(), new TcpConnection());
                student.UseName("Ben");
                student.StartListeningForTrainings();
            });
            // Waits until the trainer's announcement reaches the listener and a session appears.
            var session = Eventually(phone, () => student.AvailableTrainingSessions.FirstOrDefault(), s => s != null);
            phone.Run(() => student.StartTraining(session));
            return (student, session);
        }

        [Fact]
        public void A_student_finds_the_announced_training_and_joins_the_trainers_list()
        {
            using (var phone = new PhoneSession())
            {
                var (student, session) = Join(phone);

                Assert.Equal("Ann", session.Name);
                Assert.Equal(GasMonitorType.Xam2500, session.DeviceConfiguration.Type);
                Assert.Equal(1, phone.Run(() => student.AvailableTrainingSessions.Count));
                // The joined student shows up on the trainer's list only after the connection is
                // made, so the screen is polled.
                Assert.Contains("] Ben", Eventually(phone, () => phone.Screen, s => s.Contains("Ben")));
                // Cleanup: the student leaves first, then the trainer finishes.
                phone.Run(student.StopTraining);
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void A_value_the_trainer_sets_reaches_the_students_device_screen()
        {
            using (var phone = new PhoneSession())
            {
                var (student, session) = Join(phone);
                GasMonitorStudentViewModel screen = null;
                phone.Run(() =>
                {
                    screen = new GasMonitorStudentViewModel();
                    screen.UpdateDeviceConfiguration(session.DeviceConfiguration);
                    // The subscription forwards each gas value the student module receives to the
                    // screen view model.
                    student.GasValueChanged += screen.UpdateGasValue;
                });
                Eventually(phone, () => phone.Screen, s => s.Contains("Ben"));
                var trainer = phone.Touch("tap Start");
                phone.Touch("tap " + TrainerTests.NumberAfter(trainer, "CO"));
                // Picks 60 with A2 for CO; the asserts below expect the screen to show 60 and A2
                // as its highest alarm.
                phone.Touch("tap 60 | A2");
                phone.Touch("tap Send");

                Assert.Equal(60m, Eventually(phone, () => screen.Gases.Single(g => g.Gas == Gas.CO).Value, v => v == 60m));
                Assert.Equal(SensorAlarm.A2, phone.Run(() => screen.MaxSensorAlarm));
                phone.Run(student.StopTraining);
                phone.Touch("tap Finish");
            }
        }

        [Fact]
        public void A_student_who_leaves_drops_off_the_list_and_the_trainers_finish_dismisses_the_students()
        {
            using (var phone = new PhoneSession())
            {
                var (student, session) = Join(phone);
                Eventually(phone, () => phone.Screen, s => s.Contains("Ben"));

                phone.Run(student.StopTraining);
                Assert.Contains("Students: 0", Eventually(phone, () => phone.Screen, s => s.Contains("Students: 0")));

                // Rejoins the same session after leaving; TrainingStopped is hooked beforehand so
                // the trainer's Finish can be observed.
                var stopped = false;
                phone.Run(() =>
                {
                    student.TrainingStopped += () => stopped = true;
                    student.StartTraining(session);
                });
                Eventually(phone, () => phone.Screen, s => s.Contains("Ben"));
                phone.Touch("tap Finish");

                // The flag is set from the student module's event, so it is polled as well.
                Assert.True(Eventually(phone, () => stopped, s => s));
            }
        }

        [Fact]
        public void Switching_the_device_screen_shows_only_the_new_models_display()
        {
            using (var phone = new PhoneSession())
            {
                var pac8000 = Repository.DemoGasMonitors.Single(m => m.Type == GasMonitorType.Pac8000).ToDeviceConfiguration();
                var xam5800 = Repository.DemoGasMonitors.Single(m => m.Type == GasMonitorType.Xam5800).ToDeviceConfiguration();
                var xam5000 = new GasMonitor { Type = GasMonitorType.Xam5000 }.AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m).ToDeviceConfiguration();
                var screen = phone.Run(() => new GasMonitorStudentViewModel());

                // Applying a second configuration must clear the first one's display flag, not
                // just set the new one.
                phone.Run(() => screen.UpdateDeviceConfiguration(pac8000));
                phone.Run(() => screen.UpdateDeviceConfiguration(xam5000));
                Assert.False(screen.Is8000Visible);
                Assert.True(screen.IsOtherDeviceVisible);

                phone.Run(() => screen.UpdateDeviceConfiguration(xam5800));
                Assert.True(screen.Is2800Or5800Visible);
                Assert.False(screen.IsOtherDeviceVisible);
            }
        }

        /// <summary>
        /// Implements both network interfaces for a single StudentModule: Broadcast raises the UDP
        /// ReceivedData at once on the calling thread, TCP connects always return false and TCP
        /// data is never raised.
        /// </summary>
        private class Network : IUdpBroadcaster, ITcpConnection
        {
            public event Action<string, byte[]> ReceivedData = (a, d) => { };
            public event Action Connected = () => { };
            public event Action ConnectionFailed = () => { };
            public event Action ConnectionClosed = () => { };
            /// <summary>
            /// Implemented explicitly so this TCP event, with its different signature, can exist
            /// beside the UDP one; its empty accessors ignore subscribers.
            /// </summary>
            event Action<byte[]> ITcpConnection.ReceivedData { add { } remove { } }
            public bool IsStarted { get; private set; }
            public void Start(string ip, int port) => IsStarted = true;
            public Task SendAsync(byte[] data) => Task.CompletedTask;
            public Task<bool> ConnectAsync(string host, int port) => Task.FromResult(false);
            public void Stop() => IsStarted = false;
            public void Dispose() { }

            /// <summary>
            /// Serializes the DTO with DtoSerializer and passes the bytes, tagged with the sender
            /// host, to the subscribed module.
            /// </summary>
            public void Broadcast(string host, ICommunicationDTO dto) => ReceivedData(host, DtoSerializer.Serialize(dto));
        }

        [Fact]
        public void Announcements_keep_one_session_an_unannounce_removes_it_and_its_id_from_another_host_ends_the_training()
        {
            var network = new Network();
            var student = new StudentModule(network, network);
            var id = Guid.NewGuid();
            var announcement = new AnnounceTrainingDTO { Id = id, Name = "Ann", GasMonitorType = GasMonitorType.Xam2500, Configuration = new System.Collections.Generic.List<GasConfigurationDTO>() };
            student.StartListeningForTrainings();

            network.Broadcast("10.0.0.1", announcement);
            // The same announcement received twice must still leave a single session.
            network.Broadcast("10.0.0.1", announcement);
            var session = Assert.Single(student.AvailableTrainingSessions);
            network.Broadcast("10.0.0.1", new UnannounceTrainingDTO { Id = id });
            Assert.Empty(student.AvailableTrainingSessions);

            var stopped = false;
            student.TrainingStopped += () => stopped = true;
            // Joins the session even though it was unannounced; the in-memory TCP connect returns
            // false.
            student.StartTraining(session);
            // A running message with the session's id from the announcing host leaves the training
            // going.
            network.Broadcast("10.0.0.1", new TrainingRunningDTO { Id = id });
            Assert.False(stopped);
            // The same id sent from a different host ends the training and raises TrainingStopped.
            network.Broadcast("10.0.0.2", new TrainingRunningDTO { Id = id });
            Assert.True(stopped);
            student.StopListeningForTrainings();
        }
    }
}
