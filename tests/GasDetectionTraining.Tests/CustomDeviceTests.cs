/*
 * Drives the app through PhoneSession, where Touch takes "tap …" or "type …" commands and returns
 * the screen text. The tests create, edit and delete custom devices and check both the screens and
 * repository.json in the session's Home folder. Each test that creates a device ends by tapping
 * Delete on the device list. The last two tests skip the screens and work on the sensor and alarm
 * view models directly.
 */
using System.IO;
using System.Linq;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.ViewModels;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class CustomDeviceTests
    {
        /// <summary>
        /// Creates an X-am 2500 with a CH4 (LEL) and a CO sensor named name; returns the device list.
        /// </summary>
        private static string CreateDevice(PhoneSession phone, string name)
        {
            // The steps must run in this order: accept, open Settings and then Custom devices, add
            // an X-am 2500, choose its CH4 and CO sensors, pass two Next screens, name it and
            // save. The list that comes back shows the device as "name - CH4, CO".
            phone.Accept();
            phone.Touch("tap Settings");
            phone.Touch("tap Custom devices");
            phone.Touch("tap add.png");
            phone.Touch("tap X-am 2500");
            phone.Touch("tap CH4 | Vol%, %LEL");
            phone.Touch("tap CO | ppm");
            phone.Touch("tap Next");
            phone.Touch("tap Next");
            phone.Touch("type " + name);
            return phone.Touch("tap Save");
        }

        [Fact]
        public void A_created_device_is_saved_and_listed_again_after_a_restart()
        {
            string home;
            using (var phone = new PhoneSession())
            {
                home = phone.Home;
                Assert.Contains("Shaft 3 - CH4, CO", CreateDevice(phone, "Shaft 3"));
            }
            // The session is disposed before this check, so the saved file must already hold the
            // name.
            Assert.Contains("Shaft 3", File.ReadAllText(Path.Combine(home, "repository.json")));

            // A new start on the same home folder; only the text after the last "== Custom devices
            // ==" heading is searched, so the device must be on that final screen.
            var restarted = PhoneSession.Restart(home, "tap Accept", "tap Settings", "tap Custom devices");

            Assert.Contains("Shaft 3 - CH4, CO", restarted.Substring(restarted.LastIndexOf("== Custom devices ==")));
            // A further session on the same home deletes the device again.
            using (var phone = new PhoneSession(home))
            {
                phone.Accept();
                phone.Touch("tap Settings");
                phone.Touch("tap Custom devices");
                phone.Touch("tap Delete");
            }
        }

        [Fact]
        public void An_edited_alarm_is_kept_inside_its_bounds_and_saved()
        {
            using (var phone = new PhoneSession())
            {
                CreateDevice(phone, "Shaft 3");
                var editor = phone.Touch("tap Shaft 3 - CH4, CO");
                Assert.StartsWith("== CO ==", phone.Touch("tap " + TrainerTests.NumberAfter(editor, "ppm")));
                phone.Touch("tap number");

                // Typing 99 shows 0059, so input is held to an upper bound of 59 here; 25 lies
                // inside the bounds and is kept, shown in four digits.
                Assert.Contains("number: 0059", phone.Touch("type 99"));
                Assert.Contains("number: 0025", phone.Touch("type 25"));

                // The first Save returns to the device editor showing 25. After renaming, the
                // second Save lists only "Shaft 4". The file must then hold "A1":25 once spaces
                // are removed.
                Assert.Contains("] 25 |", phone.Touch("tap Save"));
                phone.Touch("type Shaft 4");
                var list = phone.Touch("tap Save");
                Assert.Contains("Shaft 4 - CH4, CO", list);
                Assert.DoesNotContain("Shaft 3", list);
                Assert.Contains("\"A1\":25", File.ReadAllText(Path.Combine(phone.Home, "repository.json")).Replace(" ", ""));
                phone.Touch("tap Delete");
            }
        }

        [Fact]
        public void A_deleted_device_is_gone_and_saved_so()
        {
            using (var phone = new PhoneSession())
            {
                CreateDevice(phone, "Shaft 5");

                Assert.DoesNotContain("Shaft 5", phone.Touch("tap Delete"));
                Assert.DoesNotContain("Shaft 5", File.ReadAllText(Path.Combine(phone.Home, "repository.json")));
            }
        }

        [Fact]
        public void One_methane_and_one_ex_gas_may_be_chosen_and_the_sensor_slots_bound_the_rest()
        {
            var sensors = new CustomDeviceSensorsViewModel();
            sensors.UseGasMonitorType(GasMonitorType.Xam2500);
            var methane = sensors.DeviceSensors.First(w => w.Gas.IsCh4());
            // With nothing chosen the sensors can't be sent.
            Assert.False(sensors.SendChosenSensors.CanExecute(null));

            methane.Select.Execute(null);

            // Once methane is chosen, no other unchosen ex gas may be chosen.
            Assert.All(sensors.DeviceSensors.Where(w => w.Gas.IsEx() && !w.IsChosen), w => Assert.False(w.CanBeChosen));
            Assert.True(sensors.SendChosenSensors.CanExecute(null));

            // Picks the first selectable sensor of an unused type until four distinct sensor types
            // are chosen. After that, sensors of any other type must be locked.
            while (sensors.DeviceSensors.Where(w => w.IsChosen).Select(w => w.SensorType).Distinct().Count() < 4)
            {
                var chosen = sensors.DeviceSensors.Where(w => w.IsChosen).Select(w => w.SensorType).ToList();
                sensors.DeviceSensors.First(w => w.CanBeChosen && !w.IsChosen && !chosen.Contains(w.SensorType)).Select.Execute(null);
            }
            var used = sensors.DeviceSensors.Where(w => w.IsChosen).Select(w => w.SensorType).ToList();
            Assert.All(sensors.DeviceSensors.Where(w => !w.IsChosen && !used.Contains(w.SensorType)), w => Assert.False(w.CanBeChosen));

            // A second Select on methane unchooses it, which frees at least one non-methane ex gas
            // again.
            methane.Select.Execute(null);
            Assert.Contains(sensors.DeviceSensors, w => w.Gas.IsEx() && !w.Gas.IsCh4() && w.CanBeChosen);
        }

        [Fact]
        public void The_alarm_editor_keeps_a1_below_a2_and_a2_above_a1()
        {
            using (var phone = new PhoneSession())
            {
                phone.Run(() =>
                {
                    var alarms = new CustomDeviceAlarmsEditorViewModel { Minimum = 0m, Maximum = 100m, Increment = 1m, Alarm1 = 20m, Alarm2 = 50m };

                    // With A1 20, A2 50 and step 1, editing A1 ranges 0 to 49, one step below A2,
                    // and editing A2 ranges 21 to 100, one step above A1.
                    alarms.SwitchAlarm.Execute(SensorAlarm.A1);
                    Assert.Equal((0m, 49m), (alarms.ActualMinimum, alarms.ActualMaximum));
                    alarms.SwitchAlarm.Execute(SensorAlarm.A2);
                    Assert.Equal((21m, 100m), (alarms.ActualMinimum, alarms.ActualMaximum));
                });
            }
        }
    }
}
