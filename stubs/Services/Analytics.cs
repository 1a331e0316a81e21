// Stand-in for Unity Analytics (an analytics service, not rebuilt): each event is logged with its values
// as "analytics: <event> {name=value, ...}" and accepted.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("analytics: user id " + userId);
            return AnalyticsResult.Ok;
        }
    }
}
