using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm
{
    /// <summary>
    /// Chooses the template of an item; null lets the caller use its default template.
    /// </summary>
    public class DataTemplateSelector
    {
        public virtual DataTemplate SelectTemplate(object item, BindableObject container)
        {
            return null;
        }
    }
}
