// Stand-in for Unity's Social API: sign-in and achievements (the engine is not available here).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // Set by a test: whether the next Authenticate succeeds.
        public static bool authenticationSucceeds = true;
        // What was reported, by achievement id, and how often the native window opened.
        public static readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();
        public static int achievementsUIShown;

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool success = localUser.authenticated;
            if (success)
            {
                reportedProgress[achievementID] = progress;
            }
            if (callback != null)
            {
                callback(success);
            }
        }

        public static void ShowAchievementsUI()
        {
            achievementsUIShown++;
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = authenticationSucceeds;
                if (callback != null)
                {
                    callback(authenticated);
                }
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
