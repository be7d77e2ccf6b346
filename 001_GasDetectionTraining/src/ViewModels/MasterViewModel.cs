/*
 * Builds the top-level conductor with four children: training, settings, info and legal note. Each
 * child gets an icon file and a localized title, and the training view model is made active at
 * start.
 */
using GasDetectionTraining.Resources.Translations;
using GasDetectionTraining.Xfvvm;
using System.Linq;

namespace GasDetectionTraining.ViewModels
{
    public class MasterViewModel :  Conductor<IViewModel>
    {
        public MasterViewModel()
        {
            // Init the Page ViewModels
            Children.Add(new TrainingViewModel
            {
                Icon = "training.png",
                Title = Translation.Training_Title
            });

            Children.Add(new SettingsNavigationViewModel
            {
                Icon = "settings.png",
                Title = Translation.Settings_Title
            });
            
            Children.Add(new InfoNavigationViewModel
            {
                Icon = "info.png",
                Title = Translation.Info_Title
            });

            Children.Add(new LegalNoteViewModel
            {
                Icon = "legal_info.png",
                Title = Translation.LegalNote_Title
            });

            // First() returns the training view model because it was added first, so reordering
            // the adds changes the starting child.
            ActiveChild = Children.First();
        }
    }
}
