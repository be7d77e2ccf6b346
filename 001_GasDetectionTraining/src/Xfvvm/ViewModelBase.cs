using System;
using GasDetectionTraining.BusinessIntelligence;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Base of all view models: title and icon for display, and the Activated and Suspended events
    /// that ViewBinder raises when the bound page appears and disappears.
    /// </summary>
    public abstract class ViewModelBase : ObservableBase, IViewModel, IHandleActivated, IHandleSuspended
    {
        private readonly IViewTracking _viewTracking;
        private string _title;
        private string _icon;

        /// <summary>
        /// Without viewTracking, page visits go to the IViewTracking registered with the
        /// DependencyService, if any.
        /// </summary>
        protected ViewModelBase(IViewTracking viewTracking = null)
        {
            _viewTracking = viewTracking;
        }

        public event Action Activated;

        public event Action Suspended;

        public string Title
        {
            get => _title;
            set => SetValue(ref _title, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetValue(ref _icon, value);
        }

        public virtual void OnActivated()
        {
            ViewTracking?.PageVisited(GetType().Name);
            Activated?.Invoke();
        }

        public virtual void OnSuspended()
        {
            ViewTracking?.PageLeft(GetType().Name);
            Suspended?.Invoke();
        }

        public void SetState<T>(Action<T> action, bool throwExceptionWhenThisIsNull = false)
            where T : class, IViewModel
        {
            if (this is T viewModel)
            {
                action(viewModel);
            }
            else if (throwExceptionWhenThisIsNull)
            {
                throw new InvalidOperationException($"{GetType().Name} is not a {typeof(T).Name}.");
            }
        }

        private IViewTracking ViewTracking => _viewTracking ?? DependencyService.Get<IViewTracking>();
    }
}
