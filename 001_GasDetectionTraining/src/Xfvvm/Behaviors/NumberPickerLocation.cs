/*
 * Two locations within a number picker: Number and Decimal.
 */
namespace GasDetectionTraining.Xfvvm.Behaviors
{
    internal enum NumberPickerLocation
    {
        Number,
        Decimal
    }
}
