/*
 * Gives the shared app code its Android device services through Xamarin.Forms' DependencyService.
 * These are short vibrations, playing a sound asset, a partial wake lock that keeps the CPU
 * running, a wifi multicast lock so multicast datagrams reach the app, and reading and writing
 * text files in the app's files folder. Each lock is held in a field. An acquire method takes its
 * lock only while the field is null, and the matching release method clears the field, so repeated
 * acquire calls in between do nothing.
 */
using System;
using System.IO;
using Android.Content;
using Android.Media;
using Android.Net.Wifi;
using Android.OS;
using GasDetectionTraining.Platform;
using Xamarin.Forms;

[assembly: Dependency(typeof(GasDetectionTraining.Droid.DeviceCapabilities))]

namespace GasDetectionTraining.Droid
{
    /// <summary>
    /// The phone's vibrator, sound, wake lock and wifi multicast lock, and text files in the app's
    /// files folder.
    /// </summary>
    public class DeviceCapabilities : IDeviceCapabilities
    {
        private static readonly string Tag = "GasDetectionTraining";
        private PowerManager.WakeLock _wakeLock;
        private WifiManager.MulticastLock _multicastLock;

        private static Context Context => Android.App.Application.Context;

        private static string Folder => Context.FilesDir.AbsolutePath;

        public void Vibrate(int milliseconds = 100)
        {
            ((Vibrator)Context.GetSystemService(Context.VibratorService)).Vibrate(milliseconds);
        }

        public void Play(string filename)
        {
            var player = new MediaPlayer();
            // The player releases itself when playback ends; no field keeps it, so nothing can
            // stop or release it earlier.
            player.Completion += (sender, e) => player.Release();
            player.SetDataSource(Context.Assets.OpenFd(filename));
            player.Prepare();
            player.Start();
        }

        public void PreventBackgrounding()
        {
            if (_wakeLock == null)
            {
                _wakeLock = ((PowerManager)Context.GetSystemService(Context.PowerService)).NewWakeLock(WakeLockFlags.Partial, Tag);
                _wakeLock.Acquire();
            }
        }

        public void PermitBackgrounding()
        {
            // The null check skips Release when no lock is held, so a second call in a row does
            // nothing.
            _wakeLock?.Release();
            _wakeLock = null;
        }

        /// <summary>
        /// A missing file throws FileNotFoundException.
        /// </summary>
        public string ReadTextFile(string fileName)
        {
            return File.ReadAllText(Path.Combine(Folder, fileName));
        }

        public void WriteTextFile(string fileName, string contents)
        {
            File.WriteAllText(Path.Combine(Folder, fileName), contents);
        }

        public void LockWifiManager()
        {
            if (_multicastLock == null)
            {
                _multicastLock = ((WifiManager)Context.GetSystemService(Context.WifiService)).CreateMulticastLock(Tag);
                _multicastLock.Acquire();
            }
        }

        public void ReleaseWifiManager()
        {
            _multicastLock?.Release();
            _multicastLock = null;
        }
    }
}
