/*
 * Four image states; Normal is zero and thus the default.
 */
namespace GasDetectionTraining.ViewModels
{
    public enum ImageState
    {
        Normal, Alarm, Alive, Warning
    }
}
