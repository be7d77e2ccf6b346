/*
 * Starts the Xamarin.Forms app on Android. OnCreate sets the window flags, portrait orientation
 * and thread culture before base setup, then gives the application context to the Adobe Mobile
 * Config, registers ViewTracker with DependencyService, and finally initialises Forms and loads
 * App. OnResume and OnPause start and pause lifecycle data collection on that same Config.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using GasDetectionTraining.Droid.BusinessIntelligence;
using Com.Adobe.Mobile;
using System.Globalization;
using System.Threading;

namespace GasDetectionTraining.Droid
{
    [Activity(Label = "GasDetectionTraining", Theme = "@style/Theme.MainBackground", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsApplicationActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetWindowRequests();
            SetLocale();

            base.OnCreate(savedInstanceState);
            this.ActionBar.SetIcon(new ColorDrawable(Android.Graphics.Color.Transparent));

            Config.SetContext(ApplicationContext);
            
            // Registration comes before LoadApplication, so App and its pages can resolve
            // ViewTracker through DependencyService.
            RegisterServices();

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        void RegisterServices()
        {
            DependencyService.Register<ViewTracker>();
        }

        void SetWindowRequests()
        {
            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
            RequestedOrientation = ScreenOrientation.Portrait;
        }
        
        static void SetLocale()
        {
            var javaLocale = Java.Util.Locale.Default;
            // The BCP 47 tag ("zh-Hans-CN", where ToString gives "zh_CN_#Hans") is the form of
            // .NET's culture names.
            var lang = javaLocale.ToLanguageTag();
            // The comparison ignores case through ToLower, so a device tag such as "en-DE" is
            // looked up as the "de-US" culture.
            if (lang.ToLower() == "en-de")
            {
                lang = "de-US";
            }
            var cultureInfo = CultureInfo.GetCultureInfo(lang);
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            // The Default* properties give the same culture to threads created later, including
            // pool threads, not only to the current one.
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Config.CollectLifecycleData(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            Config.PauseCollectingLifecycleData();
        }
    }
}
