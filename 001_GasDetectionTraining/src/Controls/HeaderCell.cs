using Xamarin.Forms;

namespace GasDetectionTraining.Controls
{
    /// <summary>
    /// Group header of a list, showing Text.
    /// </summary>
    public class HeaderCell : TextCell
    {
    }
}
