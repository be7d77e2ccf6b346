/*
 * Collects a role name and offers student, trainer and demo commands. The student and trainer
 * commands are enabled only while the name holds a non-whitespace character, and they pass that
 * name on through their events.
 */
using System;
using System.Runtime.CompilerServices;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class RoleDecisionViewModel : NavigationViewModel
    {
        public event Action<string> NameChanged;

        private string _nameOfRole;

        public bool IsRoleSelectionPossible => !string.IsNullOrWhiteSpace(NameOfRole);
        

        public event Action<string> TrainerChoosen = delegate { };

        public event Action<string> StudentChoosen = delegate { };

        public event Action DemoChoosen = delegate { };

        public RoleDecisionViewModel() : base()
        {
            IAmStudent = new Command(()=> StudentChoosen.Invoke(NameOfRole),
                ()=> IsRoleSelectionPossible);

            IAmTrainer = new Command(()=> TrainerChoosen.Invoke(NameOfRole),
                ()=> IsRoleSelectionPossible);

            RunDemo = new Command(() => DemoChoosen.Invoke());

            // Must run after the commands exist, because the NameOfRole setter calls
            // ChangeCanExecute on both.
            NameOfRole = string.Empty;
        }

        public Command IAmTrainer { get; private set; }

        public Command IAmStudent { get; private set; }

        public Command RunDemo { get; private set; }

        public string NameOfRole
        {
            get => _nameOfRole;
            set
            {
                // A name longer than 29 characters is ignored and the old name stays. For example,
                // a 30-character entry changes nothing and raises no events.
                if (value.Length <= 29)
                {
                    SetValue(ref _nameOfRole, value);
                    OnPropertyChanged(nameof(IsRoleSelectionPossible));
                    IAmStudent.ChangeCanExecute();
                    IAmTrainer.ChangeCanExecute();
                    NameChanged?.Invoke(_nameOfRole);
                }
            }
        }
    }
}
