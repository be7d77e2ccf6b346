// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init and
// FormsApplicationActivity, doing the renderer's part without drawing: the main loop, the page
// lifecycle (Appearing/Disappearing), alerts and action sheets, all shown on the text Screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidStandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Phone.Current.IsMainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always light in this stub, whatever the device theme; on Android this follows the
            /// system's dark mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Phone.Current.Post(action);

            public Ticker CreateTicker() => new PhoneTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Fails every request, where Android's platform services fetch the URI over the
            /// network.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                Task.FromException<Stream>(new NotSupportedException("The phone stand-in loads nothing from the network."));

            public IIsolatedStorageFile GetUserStoreForApplication() =>
                throw new NotSupportedException("The phone stand-in has no isolated storage.");

            public void OpenUriAction(Uri uri) => Console.WriteLine($"[phone] open: {uri}");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Phone.Current.Post(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void QuitApplication() => Console.WriteLine("[phone] quit");

            /// <summary>
            /// Gives every native view a size of zero, unlike Android, where the view's renderer is
            /// measured within the constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));
        }

        /// <summary>
        /// Drives animations at about 60 frames a second on the main loop.
        /// </summary>
        private class PhoneTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                Phone.Current.Animating = true;
                _timer = new Timer(_ => Phone.Current.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                Phone.Current.Animating = false;
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Activity that hosts a Forms application: the lifecycle reaches the application, and the
    /// page shown gets Appearing and Disappearing as a renderer would send them.
    /// </summary>
    public class FormsApplicationActivity : Activity
    {
        private Application _application;
        private bool _started;
        private bool _paused;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Phone.Current.Activity = this;
        }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            Phone.Current.Screen.Attach(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
            Phone.Current.Screen.Show();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }
    }
}
