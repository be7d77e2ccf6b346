/*
 * A read-only icon string, part of every IViewModel.
 */
namespace GasDetectionTraining.Xfvvm
{
    public interface IHaveIcon
    {
        string Icon { get; }
    }
}
