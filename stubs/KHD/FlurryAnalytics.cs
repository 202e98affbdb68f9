// Stand-in for the KHD Flurry Analytics plugin (the SDK is not available here).
using System.Collections.Generic;

namespace KHD
{
    public class FlurryAnalytics
    {
        public class LoggedEvent
        {
            public string name;
            public Dictionary<string, string> parameters;
            public bool timed;
            public bool ended;
        }

        public static FlurryAnalytics Instance { get; } = new FlurryAnalytics();

        public readonly List<LoggedEvent> events = new List<LoggedEvent>();
        public bool sessionStarted;

        /// <summary>
        /// Ignores the keys and sendErrorsToFlurry and contacts no server; events only collect in
        /// events, where Flurry would report them.
        /// </summary>
        public void StartSession(string iOSApiKey, string androidApiKey, bool sendErrorsToFlurry)
        {
            sessionStarted = true;
        }

        public void LogEvent(string eventName, bool isTimed = false)
        {
            events.Add(new LoggedEvent { name = eventName, timed = isTimed });
        }

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
        {
            events.Add(new LoggedEvent { name = eventName, parameters = parameters });
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            events.Add(new LoggedEvent { name = eventName, parameters = parameters, ended = true });
        }
    }
}
