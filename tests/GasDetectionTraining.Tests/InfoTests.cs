/*
 * Checks the Info and Legal note tabs on the phone screen, and the crash report prompt that a
 * crashed run leaves for the next start. The crash test works only through separate host processes
 * on one home, so the crash and the prompt each happen in a process of their own.
 */
using System.IO;
using System.Net;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class InfoTests
    {
        [Fact]
        public void The_licences_line_of_the_info_tab_shows_the_licence_terms_without_their_button_bar()
        {
            using (var phone = new PhoneSession())
            {
                phone.Accept();
                Assert.Contains("About data protection", phone.Touch("tap Info"));

                var licence = phone.Touch("tap Licence terms");

                Assert.StartsWith("== Licence terms ==", licence);
                Assert.DoesNotContain("<Accept>", licence);
                Assert.StartsWith("== Info ==", phone.Touch("back"));
            }
        }

        [Fact]
        public void The_links_of_the_legal_note_are_opened_by_the_phone()
        {
            using (var phone = new PhoneSession())
            {
                phone.Accept();
                phone.Touch("tap Legal note");
                // Clears what was printed while the tab opened, so the output read below holds
                // only what the three taps opened.
                phone.TakePrinted();

                phone.Touch("tap www.company.example");
                phone.Touch("tap Tel: +49 30-555 0100");
                phone.Touch("tap info@company.example");

                var opened = phone.TakePrinted();
                Assert.Contains("[phone] open: http://www.company.example/", opened);
                Assert.Contains("[phone] open: tel:+49305550100", opened);
                // The tapped texts are opened as an http link, a tel link with its spaces and
                // dashes removed, and a mailto link.
                Assert.Contains("[phone] open: mailto:info@company.example", opened);
            }
        }

        [Fact]
        public void After_a_crashed_run_the_next_start_asks_whether_to_send_the_report()
        {
            var home = PhoneSession.NewHome();
            // IPAddress.Any with a fixed port: the listener holds that port for the whole of the
            // first restart.
            var portTaken = new System.Net.Sockets.TcpListener(IPAddress.Any, 31337);
            portTaken.Start();
            try
            {
                // A second trainer on this machine cannot listen on the training port: the app crashes.
                var crashed = PhoneSession.Restart(home, "tap Accept", "tap Accept", "type Ann", "tap I am trainer", "tap X-am 2500", "wait 1");
                Assert.Contains("Unhandled exception", crashed);
            }
            finally
            {
                // Releasing the listener in finally frees the port even when the crash assertion
                // fails.
                portTaken.Stop();
            }

            var asked = PhoneSession.Restart(home, "answer Send");

            Assert.Contains("[dialog] answer: Send | Always send | Don't send", asked);
            Assert.Contains("Crashes: would send crash report: System.Net.Sockets.SocketException", asked);
            // A third start shows no dialog, so the prompt appears only on the first start after
            // the crash.
            Assert.DoesNotContain("[dialog]", PhoneSession.Restart(home));
        }
    }
}
