/*
 * Keeps the list of gas monitors in a JSON file, reached through the platform's device
 * capabilities service. The static constructor loads that list once into an observable collection
 * and builds the demo monitors separately. If the file is missing or is not valid JSON, the demo
 * set is used instead. Save writes the whole collection back and then raises Saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using GasDetectionTraining.Platform;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace GasDetectionTraining.Business.Training
{
    public static partial class Repository
    {
        private static readonly string RepositoryFileName = "repository.json";
        private static readonly JsonSerializerSettings SerializerSettings =
            new JsonSerializerSettings{ Formatting=Formatting.Indented };

        public static event Action Saved;

        public static ObservableCollection<GasMonitor> GasMonitors
            { get; private set; }

        public static IReadOnlyList<GasMonitor> DemoGasMonitors
            { get; private set; }

        /// <summary>
        /// The monitors are loaded from the repository file; the demo monitors are built anew.
        /// </summary>
        static Repository()
        {
            // Loading happens once, on first use of Repository; after that, edits live only in
            // memory until Save is called.
            GasMonitors = new ObservableCollection<GasMonitor>(Load());
            DemoGasMonitors = CreateDemoRepository();
        }

        public static void Save()
        {
            var deviceCapabilities = 
                DependencyService.Get<IDeviceCapabilities>();
            
            var json = 
                JsonConvert.SerializeObject(GasMonitors, 
                    Formatting.None, SerializerSettings);
            
            deviceCapabilities.WriteTextFile(RepositoryFileName, json);

            // Saved is raised only after WriteTextFile returns, so if the write throws, listeners
            // are not notified.
            Saved?.Invoke();
        }

        private static IList<GasMonitor> Load() 
        {
            var deviceCapabilities = 
                DependencyService.Get<IDeviceCapabilities>();
            try
            {
                // Only a missing file or bad JSON falls back to the defaults; any other exception
                // escapes this method.
                return (IList<GasMonitor>)JsonConvert.DeserializeObject(
                    deviceCapabilities.ReadTextFile(RepositoryFileName), 
                    typeof(IList<GasMonitor>), SerializerSettings);
            }
            catch(FileNotFoundException)
            {
                return CreateDefaultRepository();
            }
            catch(JsonException)
            {
                return CreateDefaultRepository();
            }
        }

        /// <summary>
        /// What a first start holds: the built-in monitors with their scenarios.
        /// </summary>
        private static IList<GasMonitor> CreateDefaultRepository()
        {
            // On a first start, the stored list therefore matches the demo set, and nothing is
            // written until Save runs.
            return CreateDemoRepository();
        }
    }
}
