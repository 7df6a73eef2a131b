// Stand-in for UnityEngine.Analytics.AnalyticsEvent (plain, in-process): Custom keeps each event sent, with a copy of
// its parameters, in sentEvents, and answers as the service does (a custom event needs a name and at most 10
// parameters).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public const int MaxParameters = 10;

        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> sentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            if (string.IsNullOrEmpty(eventName))
                return AnalyticsResult.InvalidData;
            if (eventData != null && eventData.Count > MaxParameters)
                return AnalyticsResult.TooManyItems;
            Dictionary<string, object> data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            sentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, data));
            return AnalyticsResult.Ok;
        }
    }
}
