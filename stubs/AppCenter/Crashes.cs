// Stand-in for Microsoft.AppCenter.Crashes (not served here). A process that ends in an unhandled
// exception leaves a crash report in the home folder; the next start asks
// ShouldAwaitUserConfirmation about it, and NotifyUserConfirmation prints what would be sent and
// drops the report. Nothing is sent anywhere.
using System;
using System.IO;

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation
    {
        DontSend,
        Send,
        AlwaysSend
    }

    public static class Crashes
    {
        private static string Folder => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        private static string ReportFile => Path.Combine(Folder, "appcenter-crash-report.txt");
        private static string AlwaysSendFile => Path.Combine(Folder, "appcenter-always-send");

        /// <summary>
        /// Asked at start when a crash report waits; true holds the report until
        /// NotifyUserConfirmation, false sends it at once.
        /// </summary>
        public static Func<bool> ShouldAwaitUserConfirmation { get; set; }

        public static void NotifyUserConfirmation(UserConfirmation confirmation)
        {
            if (!File.Exists(ReportFile))
            {
                return;
            }
            if (confirmation == UserConfirmation.AlwaysSend)
            {
                File.WriteAllText(AlwaysSendFile, string.Empty);
            }
            if (confirmation == UserConfirmation.DontSend)
            {
                Console.WriteLine("Crashes: crash report dropped, not sent.");
                File.Delete(ReportFile);
            }
            else
            {
                Send();
            }
        }

        internal static void Start()
        {
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            if (!File.Exists(ReportFile))
            {
                return;
            }
            if (File.Exists(AlwaysSendFile) || ShouldAwaitUserConfirmation == null || !ShouldAwaitUserConfirmation())
            {
                Send();
            }
        }

        private static void Send()
        {
            Console.WriteLine("Crashes: would send crash report: " + File.ReadAllText(ReportFile));
            File.Delete(ReportFile);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            File.WriteAllText(ReportFile, e.ExceptionObject.ToString());
        }
    }
}
