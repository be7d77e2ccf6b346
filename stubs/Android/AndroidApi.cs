// Stand-in for the Android API (Mono.Android): the members that MainActivity and the platform
// services call. Device services print what they are asked to do.
using System;
using System.Globalization;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Content.Context
    {
        public ActionBar ActionBar { get; } = new ActionBar();
        public Views.Window Window { get; } = new Views.Window();
        public Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public Content.Context ApplicationContext => Application.Context;

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }

        // The lifecycle calls that the system makes.
        internal void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
    }

    public class ActionBar
    {
        public void SetIcon(Graphics.Drawables.Drawable icon) { }
    }

    public static class Application
    {
        public static Content.Context Context { get; } = new Content.Context();
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string VibratorService = "vibrator";
        public const string PowerService = "power";
        public const string WifiService = "wifi";

        public Res.AssetManager Assets { get; } = new Res.AssetManager();

        /// <summary>
        /// The app's files folder: the home folder of the process here.
        /// </summary>
        public Java.IO.File FilesDir => new Java.IO.File(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case VibratorService: return new OS.Vibrator();
                case PowerService: return new OS.PowerManager();
                case WifiService: return new Net.Wifi.WifiManager();
                default: return null;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        /// <summary>
        /// Any file name gives a descriptor in this stub; Android's AssetManager throws an
        /// IOException when the asset is missing.
        /// </summary>
        public AssetFileDescriptor OpenFd(string fileName) => new AssetFileDescriptor(fileName);
    }

    public class AssetFileDescriptor
    {
        internal AssetFileDescriptor(string fileName) { FileName = fileName; }
        internal string FileName { get; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static readonly Color Transparent = new Color();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { }
    }
}

namespace Android.Media
{
    public class MediaPlayer
    {
        private string _source;

        public event EventHandler Completion;

        public void SetDataSource(Content.Res.AssetFileDescriptor descriptor) => _source = descriptor.FileName;
        public void Prepare() { }
        /// <summary>
        /// Prints and raises Completion before returning, so a listener runs inside Start; Android
        /// plays in the background and raises completion when the sound ends.
        /// </summary>
        public void Start()
        {
            Console.WriteLine($"[phone] sound: {_source}");
            Completion?.Invoke(this, EventArgs.Empty);
        }
        public void Release() { }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager
    {
        public MulticastLock CreateMulticastLock(string tag) => new MulticastLock(tag);

        public class MulticastLock
        {
            private readonly string _tag;
            internal MulticastLock(string tag) { _tag = tag; }
            public void Acquire() => Console.WriteLine($"[phone] wifi multicast lock acquired: {_tag}");
            public void Release() => Console.WriteLine($"[phone] wifi multicast lock released: {_tag}");
        }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public class Vibrator
    {
        public void Vibrate(long milliseconds) => Console.WriteLine($"[phone] vibrate: {milliseconds} ms");
    }

    public enum WakeLockFlags
    {
        Partial = 1
    }

    public class PowerManager
    {
        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new WakeLock(tag);

        public class WakeLock
        {
            private readonly string _tag;
            internal WakeLock(string tag) { _tag = tag; }
            /// <summary>
            /// Acquire and Release only print here; Android counts acquisitions by default and
            /// throws when a lock is released more often than acquired.
            /// </summary>
            public void Acquire() => Console.WriteLine($"[phone] wake lock acquired: {_tag}");
            public void Release() => Console.WriteLine($"[phone] wake lock released: {_tag}");
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }
}

namespace Android.Widget
{
    // MainActivity imports this namespace; it uses nothing from it.
    internal static class Namespace { }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}

namespace Java.Util
{
    public class Locale
    {
        private readonly CultureInfo _culture;
        private Locale(CultureInfo culture) { _culture = culture; }

        /// <summary>
        /// The device locale, from the process culture.
        /// </summary>
        public static Locale Default => new Locale(CultureInfo.CurrentCulture);

        /// <summary>
        /// The BCP 47 tag, "sr-Latn-RS": the form of .NET's culture names.
        /// </summary>
        public string ToLanguageTag() => _culture.Name;
    }
}
