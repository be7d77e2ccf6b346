using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Navigation page for the view model in its binding context: it shows the view of a
    /// navigation root's Root, or of a plain view model, and hands its navigation to the root.
    /// Title and icon come from the view model, for a tab.
    /// </summary>
    public class ContextNavigationPage : NavigationPage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is IViewModel viewModel) || CurrentPage != null)
            {
                return;
            }
            Title = viewModel.Title;
            IconImageSource = viewModel.Icon;
            var root = viewModel as INavigationRootViewModel;
            if (root != null)
            {
                root.Navigation = Navigation;
            }
            PushAsync(ViewBinder.CreatePage(root?.Root ?? viewModel, null), false);
        }
    }
}
