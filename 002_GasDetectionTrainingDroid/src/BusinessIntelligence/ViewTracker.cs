/*
 * Sends each page visit as an analytics state and each page exit as a PageLeft action that carries
 * the page name under the key "page".
 */
using System.Collections.Generic;
using Com.Adobe.Mobile;
using GasDetectionTraining.BusinessIntelligence;

namespace GasDetectionTraining.Droid.BusinessIntelligence
{
    /// <summary>
    /// Reports page visits and exits to Adobe analytics.
    /// </summary>
    public class ViewTracker : IViewTracking
    {
        public void PageVisited(string pageName)
        {
            // Null context data means only the page name is recorded for the visit.
            Analytics.TrackState(pageName, null);
        }

        public void PageLeft(string pageName)
        {
            Analytics.TrackAction("PageLeft", new Dictionary<string, object> { { "page", pageName } });
        }
    }
}
