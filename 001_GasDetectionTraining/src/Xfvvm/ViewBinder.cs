/*
 * CreatePage asks ViewLocator for the view, wraps a plain view in a page, and then binds it. Bind
 * sets the binding context and, for a page, hooks its lifecycle events to the model.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Binds a view to its model; a page's Appearing and Disappearing raise the model's
    /// OnActivated and OnSuspended.
    /// </summary>
    public static class ViewBinder
    {
        public static void Bind(object model, BindableObject view, object context)
        {
            view.BindingContext = model;
            if (view is Page page)
            {
                if (model is IHandleActivated activated)
                {
                    // These handlers are never removed, so binding the same page twice raises
                    // OnActivated twice on each Appearing.
                    page.Appearing += (sender, e) => activated.OnActivated();
                }
                if (model is IHandleSuspended suspended)
                {
                    page.Disappearing += (sender, e) => suspended.OnSuspended();
                }
            }
        }

        internal static Page CreatePage(object model, object context)
        {
            // AsPage returns a located page unchanged and puts any other view into a new
            // ContentPage.
            var page = ViewLocator.LocateForModel(model, context).AsPage();
            Bind(model, page, context);
            return page;
        }
    }
}
