/*
 * Checks the start sequence on the phone: the licence terms stay until accepted and are then
 * remembered in the home, the disclaimer follows, then the master tabs, along with the role name
 * rules and the culture the app starts in. Tests that reuse a home open several sessions one after
 * another on the same directory, and each starts the app afresh on what the previous one stored.
 */
using System.Globalization;
using GasDetectionTraining.ViewModels;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_licence_terms_stay_until_accepted_and_are_remembered_then()
        {
            string home;
            using (var phone = new PhoneSession())
            {
                home = phone.Home;
                Assert.StartsWith("== Licence terms ==", phone.Screen);
                Assert.Contains("[dialog] Licence terms declined", phone.Touch("tap Decline"));
                // Declining only shows a dialog; answering OK returns to the licence terms.
                Assert.StartsWith("== Licence terms ==", phone.Touch("answer OK"));
            }
            using (var phone = new PhoneSession(home))
            {
                Assert.StartsWith("== Licence terms ==", phone.Screen);
                // The second session still opens on the licence terms, since declining stored
                // nothing.
                Assert.StartsWith("== Disclaimer ==", phone.Touch("tap Accept"));
            }
            using (var phone = new PhoneSession(home))
            {
                // The third session opens on the disclaimer: the accepted licence was stored,
                // while the disclaimer has to be accepted again.
                Assert.StartsWith("== Disclaimer ==", phone.Screen);
            }
        }

        [Fact]
        public void A_device_locale_with_a_script_starts_the_app_in_its_culture()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            var uiCulture = CultureInfo.DefaultThreadCurrentUICulture;
            // Sets the process-wide defaults that new threads take, so the app's main thread
            // starts in this culture; they are restored in finally because every later test shares
            // them.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("sr-Latn-RS");
            try
            {
                using (var phone = new PhoneSession())
                {
                    Assert.StartsWith("== Licence terms ==", phone.Screen);
                    // Read on the phone's main thread, the thread the app runs on.
                    Assert.Equal("sr-Latn-RS", phone.Run(() => CultureInfo.CurrentCulture.Name));
                }
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void The_disclaimer_leads_to_the_master_tabs()
        {
            using (var phone = new PhoneSession())
            {
                // A fresh home shows the licence terms first, so this Accept is for them.
                Assert.StartsWith("== Disclaimer ==", phone.Touch("tap Accept"));
                Assert.Contains("[dialog] Disclaimer declined", phone.Touch("tap Decline"));
                Assert.StartsWith("== Disclaimer ==", phone.Touch("answer OK"));

                var master = phone.Touch("tap Accept");

                Assert.Contains("tabs: [1] *Training* | [2] Settings | [3] Info | [4] Legal note", master);
                Assert.Contains("I am trainer", master);
            }
        }

        [Fact]
        public void The_name_enables_the_roles_and_is_kept_across_starts()
        {
            string home;
            using (var phone = new PhoneSession())
            {
                home = phone.Home;
                // The trainer role is listed as disabled while no name has been entered.
                Assert.Contains("I am trainer - Run a training for students (disabled)", phone.Accept());

                var named = phone.Touch("type Ann");

                Assert.Contains("entry: Ann", named);
                Assert.DoesNotContain("(disabled)", named);
            }
            using (var phone = new PhoneSession(home))
            {
                var master = phone.Accept();

                Assert.Contains("entry: Ann", master);
                Assert.DoesNotContain("(disabled)", master);
            }
        }

        [Fact]
        public void A_name_longer_than_29_characters_is_not_taken()
        {
            var roles = new RoleDecisionViewModel { NameOfRole = "Ann" };

            // Thirty characters are refused outright: the property keeps its last accepted value
            // rather than cutting the text short.
            roles.NameOfRole = new string('x', 30);

            Assert.Equal("Ann", roles.NameOfRole);
            // A name of only spaces leaves the trainer command disabled.
            Assert.False(new RoleDecisionViewModel { NameOfRole = "  " }.IAmTrainer.CanExecute(null));
        }
    }
}
