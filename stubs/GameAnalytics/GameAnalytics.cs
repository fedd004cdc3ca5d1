// Stand-in for the GameAnalytics SDK (older API): initialisation and progression events print.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only logs, as NewEvent below does; the SDK's calls initialise it and send events.
        /// </summary>
        public static void Initialize()
        {
            Debug.Log("[GameAnalytics] initialised");
        }
    }
}

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Debug.Log("[GameAnalytics] progression " + progressionStatus + " " + progression01 + " " + progression02);
        }
    }
}
