/*
 * A view model that can push and pop others, plainly or modally, and is linked to its Navigator
 * root. Pushes accept an optional context object and an animation flag, and PushModalAsync adds an
 * asNavigation flag.
 */
using System.Threading.Tasks;

namespace GasDetectionTraining.Xfvvm
{
    public interface INavigationViewModel : IViewModel
    {
        INavigationRootViewModel Navigator { get; set; }

        Task<IViewModel> PopAsync(bool animated = true);

        Task PushAsync<TViewModel>(TViewModel viewModel, object context = null, bool animated = true)
            where TViewModel : class, IViewModel;

        Task<IViewModel> PopModalAsync(bool animated = true);

        Task PushModalAsync<TViewModel>(TViewModel viewModel, object context = null, bool animated = true,
            bool asNavigation = false)
            where TViewModel : class, IViewModel;
    }
}
