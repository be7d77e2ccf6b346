/*
 * Exposes accept and decline actions for a license terms page as commands that raise the matching
 * events. ButtonBarVisible lets a caller hide those buttons.
 */
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class LicenseTermsViewModel : ViewModelBase
    {
        public LicenseTermsViewModel() {}

        public event Action Accepted = () => { };
        public event Action Declined = () => { };

        public bool ButtonBarVisible { get; set; } = true;

        public ICommand Accept
        {
            get
            {
                // A new Command is built on every read of this property, and each one raises
                // Accepted.
                return new Command(() => Accepted());
            }
        }

        public ICommand Decline
        {
            get
            {
                return new Command(() => Declined());
            }
        }
    }
}
