using GasDetectionTraining.BusinessIntelligence;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Owns a navigation stack whose first page shows Root; the page hosting it sets Navigation.
    /// </summary>
    public abstract class NavigationRootViewModel<T> : NavigationViewModel, INavigationRootViewModel
        where T : class, IViewModel
    {
        protected NavigationRootViewModel(T root, IViewTracking viewTracking = null) : base(viewTracking)
        {
            Root = root;
            Navigator = this;
            if (root is INavigationViewModel navigationViewModel)
            {
                navigationViewModel.Navigator = this;
            }
        }

        public T Root { get; }

        IViewModel INavigationRootViewModel.Root => Root;

        public INavigation Navigation { get; set; }
    }
}
