using System;
using GasDetectionTraining.Resources.Translations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Xfvvm.Localization
{
    /// <summary>
    /// XAML text from the translations: {i18n:Translate Key}; Default is shown for a key that has no
    /// text.
    /// </summary>
    [ContentProperty(nameof(Key))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Key { get; set; }

        public string Default { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            return (Key == null ? null : Translation.ResourceManager.GetString(Key, Translation.Culture)) ?? Default ?? Key;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
