/*
 * Offers two always-enabled commands that raise CustomDevicesChosen and CustomScenariosChosen. The
 * events start with an empty delegate, so the commands can invoke them without a null check.
 */
using System;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        public event Action CustomDevicesChosen = delegate { };

        public event Action CustomScenariosChosen = delegate { };

        public Command ChooseCustomDevices { get; private set; }

        public Command ChooseCustomScenarios { get; private set; }

        public SettingsViewModel() : base(null)
        {
            ChooseCustomDevices = new Command(() => { CustomDevicesChosen.Invoke(); }, () => true);
            ChooseCustomScenarios = new Command(() => { CustomScenariosChosen.Invoke(); }, () => true);
        }
    }
}
