/*
 * Keeps settings as one JSON object in settings.json in the app's files folder, with a missing
 * file read as an empty object. Every call reads and parses the whole file again and every change
 * writes the whole object back, so no state is kept between calls.
 */
using System.IO;
using GasDetectionTraining.Platform;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

[assembly: Dependency(typeof(GasDetectionTraining.Droid.Settings))]

namespace GasDetectionTraining.Droid
{
    /// <summary>
    /// Typed settings kept as JSON in settings.json in the app's files folder.
    /// </summary>
    public class Settings : ISettings
    {
        private static readonly string FileName = "settings.json";

        private static string FilePath => Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, FileName);

        public T GetOrDefault<T>(string key, T defaultValue = default)
        {
            return Load().TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
        }

        public bool AddOrUpdate<T>(string key, T value)
        {
            var settings = Load();
            var token = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            // An absent key gives null here, and a null value becomes a JSON null, so storing null
            // under an absent key still writes. Only an equal JSON value skips the write and
            // returns false.
            if (JToken.DeepEquals(settings[key], token))
            {
                return false;
            }
            settings[key] = token;
            File.WriteAllText(FilePath, settings.ToString());
            return true;
        }

        public void Remove(string key)
        {
            var settings = Load();
            if (settings.Remove(key))
            {
                File.WriteAllText(FilePath, settings.ToString());
            }
        }

        private static JObject Load()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }
    }
}
