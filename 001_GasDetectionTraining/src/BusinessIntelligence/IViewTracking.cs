/*
 * Receives page-visited and page-left notifications keyed by page name.
 */
namespace GasDetectionTraining.BusinessIntelligence
{
    public interface IViewTracking
    {
        void PageLeft(string pageName);
        void PageVisited(string pageName);
    }
}
