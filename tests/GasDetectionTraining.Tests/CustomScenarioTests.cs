/*
 * Drives the custom scenario feature through the phone's screen and directly through
 * CustomScenarioEditorViewModel, checking that created, edited and deleted scenarios reach
 * repository.json in the session's home and survive a restart. CreateScenario is the shared path
 * for the screen tests: it passes the start screens, opens the editor for one monitor model, names
 * the scenario, sets CO to 10 in its single phase and saves. The three screen-driven tests delete
 * their scenario at the end. The editor tests build a monitor and an empty Scenario in code and
 * run every editor call on the phone's main thread.
 */
using System.IO;
using System.Linq;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.ViewModels;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class CustomScenarioTests
    {
        /// <summary>
        /// Creates a one-phase scenario of the X-am 2500 with CO at 10; returns the scenario list.
        /// </summary>
        private static string CreateScenario(PhoneSession phone, string name)
        {
            // Accept handles both a fresh home, where the licence terms come first, and a reused
            // one that opens on the disclaimer.
            phone.Accept();
            phone.Touch("tap Settings");
            phone.Touch("tap Custom scenarios");
            phone.Touch("tap add.png");
            var editor = phone.Touch("tap X-am 2500");
            phone.Touch("type " + name);
            // Taps the number entry that NumberAfter finds after the CO label on the editor
            // screen; the next two touches set that entry to 10.
            phone.Touch("tap " + TrainerTests.NumberAfter(editor, "CO"));
            phone.Touch("tap number");
            phone.Touch("type 10");
            // Save is touched twice, and only the screen after the second is returned; the callers
            // expect that screen to list the new scenario.
            phone.Touch("tap Save");
            return phone.Touch("tap Save");
        }

        [Fact]
        public void A_created_scenario_is_saved_and_listed_again_after_a_restart()
        {
            string home;
            using (var phone = new PhoneSession())
            {
                home = phone.Home;
                Assert.Contains("Leak - X-am 2500", CreateScenario(phone, "Leak"));
            }

            // Restart runs a separate host process on the same home, so this check passes only if
            // the scenario was written to the home's files rather than held in the first session.
            var restarted = PhoneSession.Restart(home, "tap Accept", "tap Settings", "tap Custom scenarios");

            // Restart returns every screen the host printed, so the check only looks at the text
            // from the last custom scenarios header onward.
            Assert.Contains("Leak - X-am 2500", restarted.Substring(restarted.LastIndexOf("== Custom scenarios ==")));
            // Reopens the same home in-process and deletes the scenario through the list screen.
            using (var phone = new PhoneSession(home))
            {
                phone.Accept();
                phone.Touch("tap Settings");
                phone.Touch("tap Custom scenarios");
                phone.Touch("tap Delete");
            }
        }

        [Fact]
        public void A_phase_value_edited_in_a_stored_scenario_is_saved()
        {
            using (var phone = new PhoneSession())
            {
                CreateScenario(phone, "Spill");
                var editor = phone.Touch("tap Spill");
                // Tapping the stored scenario reopens its editor, which still shows the saved CO
                // value 10.
                Assert.Contains("] 10", editor);
                phone.Touch("tap " + TrainerTests.NumberAfter(editor, "CO"));
                phone.Touch("tap number");
                phone.Touch("type 20");

                Assert.Contains("] 20", phone.Touch("tap Save"));
                phone.Touch("tap Save");
                // Checks the stored JSON as well as the screen: after the second Save the CO entry
                // must read 20.
                Assert.Contains("\"CO\":20", File.ReadAllText(Path.Combine(phone.Home, "repository.json")));
                phone.Touch("tap Delete");
            }
        }

        [Fact]
        public void A_deleted_scenario_is_gone_and_saved_so()
        {
            using (var phone = new PhoneSession())
            {
                CreateScenario(phone, "Vent");

                // Deleting must drop the name from the returned list and also rewrite
                // repository.json without it.
                Assert.DoesNotContain("Vent", phone.Touch("tap Delete"));
                Assert.DoesNotContain("Vent", File.ReadAllText(Path.Combine(phone.Home, "repository.json")));
            }
        }

        [Fact]
        public void The_editor_keeps_at_most_twelve_phases_each_new_one_a_copy_of_the_last_each_holding_every_gas()
        {
            using (var phone = new PhoneSession())
            {
                // A two-sensor monitor built in code, so each phase should hold exactly O2 and CO.
                var monitor = new GasMonitor { Type = GasMonitorType.Xam2500 }
                    .AddSensor(SensorType.XxsO2, Gas.O2, Unit.Vol, 19m, 23m)
                    .AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);
                var scenario = new Scenario();
                var editor = phone.Run(() => new CustomScenarioEditorViewModel());
                phone.Run(() =>
                {
                    editor.UseScenario(monitor, scenario);
                    editor.Name = "Rules";
                    editor.UpdateGasValue(0, Gas.CO, 10m);
                    // Keeps creating phases until the command refuses; the asserts below fix that
                    // limit at 12 phases.
                    while (editor.ShowOrCreateNextPhase.CanExecute(null))
                    {
                        editor.ShowOrCreateNextPhase.Execute(null);
                    }
                    editor.Save.Execute(null);
                });

                Assert.Equal(12, scenario.Phases.Count);
                // OrderByDescending on g == Gas.O2 puts O2 first, so the comparison with a fixed
                // array does not depend on the dictionary's key order.
                Assert.All(scenario.Phases, phase => Assert.Equal(new[] { Gas.O2, Gas.CO }, phase.Values.Keys.OrderByDescending(g => g == Gas.O2)));
                Assert.All(scenario.Phases, phase => Assert.Equal(10m, phase.Values[Gas.CO]));
                // Only CO was set, and only in the first phase, so the last phase still holding
                // 20.9 for O2 shows the copies carried the first phase's O2 value through all 12.
                Assert.Equal(20.9m, scenario.Phases.Last().Values[Gas.O2]);
            }
        }

        [Fact]
        public void Deleting_a_phase_asks_first_and_keeps_the_others_in_order()
        {
            using (var phone = new PhoneSession())
            {
                phone.Accept();
                var monitor = new GasMonitor { Type = GasMonitorType.Pac5500 }.AddSensor(SensorType.XxsCo, Gas.CO, Unit.PPM, 30m, 60m);
                var scenario = new Scenario();
                var editor = phone.Run(() => new CustomScenarioEditorViewModel());
                phone.Run(() =>
                {
                    editor.UseScenario(monitor, scenario);
                    editor.Name = "Order";
                    for (var phase = 0; phase < 3; phase++)
                    {
                        // Sets CO to 10, 20 and 30 in phases 0 to 2; each Execute then adds a
                        // phase copied from the last, so four phases exist, the fourth also at 30.
                        editor.UpdateGasValue(phase, Gas.CO, 10m * (phase + 1));
                        editor.ShowOrCreateNextPhase.Execute(null);
                    }
                    editor.ShowPreviousPhase.Execute(null);
                    editor.DeleteFirstPhase.Execute(null);
                });
                // The delete command only opens a confirmation dialog; nothing is removed until it
                // is answered.
                Assert.Contains("[dialog] Delete phase", phone.Screen);
                phone.Touch("answer Cancel");
                // Cancel used up the first dialog, so the command runs again to get one to
                // confirm.
                phone.Run(() => editor.DeleteFirstPhase.Execute(null));
                phone.Touch("answer Delete");
                phone.Run(() => editor.Save.Execute(null));

                // Trace: the phases 10, 20, 30, 30 less one deleted phase leave 10, 30, 30, so the
                // phase holding 20 is gone and the others keep their order.
                Assert.Equal(new[] { 10m, 30m, 30m }, scenario.Phases.Select(p => p.Values[Gas.CO]));
            }
        }
    }
}
