using System;
using System.Threading.Tasks;
using GasDetectionTraining.BusinessIntelligence;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// View model that pushes and pops the pages of other view models on its Navigator's
    /// navigation stack.
    /// </summary>
    public abstract class NavigationViewModel : ViewModelBase, INavigationViewModel
    {
        protected NavigationViewModel(IViewTracking viewTracking = null) : base(viewTracking)
        {
        }

        public INavigationRootViewModel Navigator { get; set; }

        public Task PushAsync<TViewModel>(TViewModel viewModel, object context = null, bool animated = true)
            where TViewModel : class, IViewModel
        {
            return Navigator.Navigation.PushAsync(PageFor(viewModel, context), animated);
        }

        public async Task<IViewModel> PopAsync(bool animated = true)
        {
            return Release(await Navigator.Navigation.PopAsync(animated));
        }

        /// <summary>
        /// A navigation root, or any view model with asNavigation, is shown in a navigation page of
        /// its own, so it can push further pages.
        /// </summary>
        public Task PushModalAsync<TViewModel>(TViewModel viewModel, object context = null, bool animated = true,
            bool asNavigation = false)
            where TViewModel : class, IViewModel
        {
            var page = viewModel is INavigationRootViewModel || asNavigation
                ? new ContextNavigationPage { BindingContext = viewModel }
                : PageFor(viewModel, context);
            return Navigator.Navigation.PushModalAsync(page, animated);
        }

        public async Task<IViewModel> PopModalAsync(bool animated = true)
        {
            return Release(await Navigator.Navigation.PopModalAsync(animated));
        }

        private Page PageFor(IViewModel viewModel, object context)
        {
            if (viewModel is INavigationViewModel navigationViewModel && !(viewModel is INavigationRootViewModel))
            {
                navigationViewModel.Navigator = Navigator;
            }
            return ViewBinder.CreatePage(viewModel, context);
        }

        /// <summary>
        /// A page leaves the stack for good: a disposable one is disposed, since the next push
        /// builds a new page.
        /// </summary>
        private static IViewModel Release(Page page)
        {
            var viewModel = page?.BindingContext as IViewModel;
            (page as IDisposable)?.Dispose();
            return viewModel;
        }
    }
}
