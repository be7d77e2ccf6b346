/*
 * A navigation root holding the Xamarin.Forms INavigation and the root view model.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    public interface INavigationRootViewModel : INavigationViewModel
    {
        INavigation Navigation { get; set; }
        IViewModel Root { get; }
    }
}
