using System.Collections.ObjectModel;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Holds child view models, one of which is active (e.g. the tabs of a tabbed page).
    /// </summary>
    public class Conductor<T> : ViewModelBase where T : IViewModel
    {
        private T _activeChild;

        public ObservableCollection<T> Children { get; } = new ObservableCollection<T>();

        public T ActiveChild
        {
            get => _activeChild;
            set => SetValue(ref _activeChild, value);
        }
    }
}
