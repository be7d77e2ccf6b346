// Stand-in for Microsoft.AppCenter (the App Center SDK is not served here): the members the app
// calls. It sends nothing anywhere.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// Starts the given services; the secret is not used, since nothing is sent.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            if (Array.IndexOf(services, typeof(Crashes.Crashes)) >= 0)
            {
                Crashes.Crashes.Start();
            }
        }
    }

    public static class AppCenterLog
    {
        public static void Debug(string tag, string message)
        {
            Console.WriteLine($"{tag}: {message}");
        }
    }
}
