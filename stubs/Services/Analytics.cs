// Stand-in for Unity Analytics: CustomEvent prints each event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Host.Log.Write("[analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
            // Always Ok in this stub; Unity's can report failures.
            return AnalyticsResult.Ok;
        }
    }
}
