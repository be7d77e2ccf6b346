/*
 * Exposes two persisted user settings, whether the license terms were accepted and the user's
 * name. Both are read and written through ISettings, keyed by the property name.
 */
using GasDetectionTraining.Platform;

namespace GasDetectionTraining.Business
{
    public class TrainingsModule
    {
        private readonly ISettings _appSettings;

        public TrainingsModule(ISettings appSettings)
        {
            _appSettings = appSettings;
        }


        public bool AcceptedLicenseTerms
        {
            // Returns false until a value has been stored under this key.
            get => _appSettings.GetOrDefault<bool>(nameof(AcceptedLicenseTerms), false);
            set => _appSettings.AddOrUpdate(nameof(AcceptedLicenseTerms), value);
        }

        public string NameOfUser
        {
            get => _appSettings.GetOrDefault<string>(nameof(NameOfUser), System.String.Empty);
            set => _appSettings.AddOrUpdate(nameof(NameOfUser), value);
        }
    }
}
