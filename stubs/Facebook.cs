// Stands in for the Facebook SDK for Unity (Facebook.Unity): start-up and app-event analytics.
// A plain stand-in written for the game's scripts; not the SDK's code. Nothing is sent: logged events are kept and printed.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        /// Names of the app events logged, in order.
        public static List<string> loggedEvents = new List<string>();

        public static bool IsInitialized { get; private set; }

        /// Starts at once and calls back.
        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            loggedEvents.Add(logEvent);
            UnityEngine.Debug.Log("FB event " + logEvent + (parameters == null ? string.Empty : " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
