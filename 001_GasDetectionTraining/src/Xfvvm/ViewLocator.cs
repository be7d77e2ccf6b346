using System;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Finds the view of a view model by name: Namespace.ViewModels.XViewModel is shown by
    /// Namespace.Views.XView.
    /// </summary>
    public static class ViewLocator
    {
        public static BindableObject LocateForModel(object model, object context)
        {
            var modelName = model.GetType().FullName;
            var viewName = modelName.Replace(".ViewModels.", ".Views.");
            if (viewName.EndsWith("ViewModel"))
            {
                viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            }
            var viewType = AssemblySource.FindTypeByName(viewName)
                ?? throw new InvalidOperationException($"No view {viewName} found for {modelName}.");
            return (BindableObject)Activator.CreateInstance(viewType);
        }

        /// <summary>
        /// A page stays as it is; a view is put into a content page.
        /// </summary>
        public static Page AsPage(this BindableObject view)
        {
            return view as Page ?? new ContentPage { Content = (View)view };
        }
    }
}
