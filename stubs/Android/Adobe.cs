// Stand-in for the Adobe Mobile analytics binding (Com.Adobe.Mobile, not served here): it prints
// what it is told instead of sending it.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Com.Adobe.Mobile
{
    public static class Config
    {
        public static void SetContext(Context context) { }
        public static void CollectLifecycleData(Activity activity) => Console.WriteLine("[adobe] lifecycle: resumed");
        public static void PauseCollectingLifecycleData() => Console.WriteLine("[adobe] lifecycle: paused");
    }

    public static class Analytics
    {
        public static void TrackState(string state, IDictionary<string, object> contextData) =>
            Console.WriteLine($"[adobe] state: {state}");

        public static void TrackAction(string action, IDictionary<string, object> contextData) =>
            Console.WriteLine($"[adobe] action: {action} {string.Join(", ", contextData ?? new Dictionary<string, object>())}");
    }
}
