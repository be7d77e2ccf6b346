/*
 * A read-only title string, part of every IViewModel.
 */
namespace GasDetectionTraining.Xfvvm
{
    public interface IHaveTitle
    {
        string Title { get; }
    }
}
