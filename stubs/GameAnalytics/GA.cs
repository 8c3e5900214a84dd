// Stands in for the GameAnalytics service: design events are kept in a list and logged, not sent.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static class Design
        {
            /// <summary>
            /// Every event id sent so far, oldest first.
            /// </summary>
            public static readonly List<string> Events = new List<string>();

            public static void NewEvent(string eventId)
            {
                Events.Add(eventId);
                Debug.Log("GA event: " + eventId);
            }
        }
    }
}
