/*
 * View model for choosing a training session. UseTrainings mirrors a sequence of TrainingSession
 * objects into an observable list of SessionWrapper items, each holding the shared SelectTraining
 * command, and running that command raises TrainingSelected with the wrapper's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Controls;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class WaitForTrainerViewModel : ViewModelBase
    {
        public event Action<TrainingSession> TrainingSelected = delegate { };

        private IDisposable _synchronizer;

        private readonly ObservableCollection<SessionWrapper> _trainings =
            new ObservableCollection<SessionWrapper>();

        public WaitForTrainerViewModel()
        {
            SelectTraining = new Command<SessionWrapper>(SelectTrainingExecuted);
            studentChosen = false;
        }

        public bool studentChosen { get; set; }

        public ICommand SelectTraining { get; private set; }

        public void UseTrainings(IEnumerable<TrainingSession> trainings)
        {
            // Any earlier synchronizer is disposed before a new one is attached to the same
            // _trainings collection; on the first call the field is null and this step is skipped.
            if (_synchronizer != null)
            {
                _synchronizer.Dispose();
            }

            _synchronizer = new CollectionSynchronizer<SessionWrapper, TrainingSession>(_trainings,
                trainings,
                s => new SessionWrapper {SelectTraining = SelectTraining, Session = s});
        }

        /// <summary>
        /// Exposes the same collection instance as a read-only list.
        /// </summary>
        public IReadOnlyList<SessionWrapper> Trainings => _trainings;

        private void SelectTrainingExecuted(SessionWrapper wrapper)
        {
            TrainingSelected(wrapper.Session);
        }

        /// <summary>
        /// Wraps a session for binding, showing the trainer name and the localized device type;
        /// Session is internal, so outside code sees only the display strings and the command.
        /// </summary>
        public class SessionWrapper : ObservableBase
        {
            public string NameOfTrainer => Session.Name;

            public string DeviceDetails => Session.DeviceConfiguration.Type.LocalizedString();

            public ICommand SelectTraining { get; set; }

            internal TrainingSession Session { get; set; }
        }
    }
}
