using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    /// <summary>
    /// Background colours of list items, chosen and not chosen.
    /// </summary>
    public static class ColorResources
    {
        public static readonly Color Item_Highlighted_DarkGray_Android = Color.FromHex("#DEDEDE");
        public static readonly Color Item_Default_Android = Color.White;
        public static readonly Color Item_Default_IOS = Color.White;
    }
}
