/*
 * Sets up the info tab as a navigation root around an InfoViewModel. Its OpenLicenses event is
 * wired to push a license terms page with the accept and decline bar hidden.
 */
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class InfoNavigationViewModel : NavigationRootViewModel<InfoViewModel>
    {
        public InfoNavigationViewModel() : base(new InfoViewModel())
        {
            InitLicensesNavigation();
        }

        private void InitLicensesNavigation()
        {
            // One instance is created here and pushed on every request, so the same license view
            // model is reused instead of rebuilt.
            var licenseViewModel = new LicenseTermsViewModel
            {
                ButtonBarVisible = false
            };

            Root.OpenLicenses += async () => await PushAsync(licenseViewModel);
        }
    }

    public class InfoViewModel : ViewModelBase
    {
        public bool IsAndroid => Device.RuntimePlatform == Device.Android;
        
        public event Action OpenLicenses = () => {};

        public Command OpenLicensesCommand { get; private set; }

        public InfoViewModel() 
        {
            // The can-execute predicate always returns true, so the command is always enabled.
            OpenLicensesCommand = new Command(() => OpenLicenses(), () => true);
        }
    }
}
