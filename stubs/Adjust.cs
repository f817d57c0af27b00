// Stand-in for outside code: the Adjust attribution SDK is not part of this project, and this is
// not the real thing. It only records the event tokens it is given and prints them.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        /// <summary>
        /// Every tracked token, oldest first.
        /// </summary>
        public static readonly List<string> TrackedTokens = new List<string>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            TrackedTokens.Add(adjustEvent.eventToken);
            Debug.Log("adjust: event " + adjustEvent.eventToken);
        }
    }
}
