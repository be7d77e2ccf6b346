using System;
using System.Diagnostics;
using System.IO;
using AndroidStandIn;
using GasDetectionTraining.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GasDetectionTraining.Tests
{
    /// <summary>
    /// One start of the app on the phone stand-in, as the example host does it, with the phone's
    /// files in Home. Disposing leaves the app (pause and stop).
    /// </summary>
    internal sealed class PhoneSession : IDisposable
    {
        private readonly Phone _phone;
        private readonly StringWriter _printed = new StringWriter();

        public PhoneSession(string home = null)
        {
            Home = home ?? NewHome();
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("MULTICAST_IP", "127.255.255.255");
            Console.SetOut(TextWriter.Synchronized(_printed));
            _phone = new Phone();
            _phone.Start(new MainActivity());
        }

        public string Home { get; }

        public string Screen => _phone.Screen.Render();

        public string Touch(string command) => _phone.Screen.Touch(command);

        /// <summary>
        /// What the phone printed since the last call: its sounds, vibrations, opened addresses.
        /// </summary>
        public string TakePrinted()
        {
            lock (_printed)
            {
                var printed = _printed.ToString();
                _printed.GetStringBuilder().Clear();
                return printed;
            }
        }

        /// <summary>
        /// Runs action on the phone's main thread.
        /// </summary>
        public void Run(Action action) => _phone.Run(action);

        public T Run<T>(Func<T> function) => _phone.Run(function);

        /// <summary>
        /// Accepts the licence terms (on a first start) and the disclaimer.
        /// </summary>
        public string Accept()
        {
            if (Screen.StartsWith("== Licence terms =="))
            {
                Touch("tap Accept");
            }
            return Touch("tap Accept");
        }

        /// <summary>
        /// Starts the app anew in a process of its own, as the example host does, hands it the
        /// touches and returns all it printed; the process ends with the input.
        /// </summary>
        public static string Restart(string home, params string[] touches)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["HOME"] = home;
            start.Environment["MULTICAST_IP"] = "127.255.255.255";
            using (var host = Process.Start(start))
            {
                var output = host.StandardOutput.ReadToEndAsync();
                var errors = host.StandardError.ReadToEndAsync();
                host.StandardInput.Write(string.Join("\n", touches) + "\n");
                host.StandardInput.Close();
                host.WaitForExit(60000);
                return output.Result + errors.Result;
            }
        }

        public static string NewHome()
        {
            var home = Path.Combine(Path.GetTempPath(), "gdt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        public void Dispose()
        {
            _phone.Stop();
            _phone.Dispose();
        }
    }
}
