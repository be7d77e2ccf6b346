/*
 * View model for the screen that waits for students. It holds the student list, which raises
 * change notifications through SetValue, and it turns its two commands into the
 * FinishedWaitForStudents and ShouldAbortTraining events for the owning page or flow to handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Xfvvm;

using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class WaitForStudentsViewModel : ViewModelBase
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them with no subscriber does not
        /// throw.
        /// </summary>
        public event Action FinishedWaitForStudents = delegate { };
        public event Action ShouldAbortTraining = delegate { };

        private IReadOnlyCollection<Student> _students;

        public WaitForStudentsViewModel()
        {
            AbortTraining = new Command(AbortTrainingExecuted);
            FinishWaitForStudents = new Command(FinishWaitForStudentsExecuted);
            IsTrainingStarted = false;
        }

        public bool IsTrainingStarted { get; set; }

        public ICommand AbortTraining { get; private set; }

        public ICommand FinishWaitForStudents { get; private set; }

        public IReadOnlyCollection<Student> Students
        {
            get => _students;
            set => SetValue(ref _students, value);
        }

        private void FinishWaitForStudentsExecuted()
        {
            FinishedWaitForStudents();
        }

        private void AbortTrainingExecuted()
        {
            ShouldAbortTraining();
        }
    }
}
