// Stand-in for the publisher's Noodle News cross-promotion client (the SDK is not available here).
using System;

public static class NoodleNewsClient
{
    public static bool pendingCreative;
    public static bool creativeMutesAudio = true;
    public static bool positiveAction;
    // Set by a test: a creative stays on screen until the test's own CloseCreative call.
    public static bool staysOpen;
    public static int creativesShown;
    public static int moreGamesShown;

    public static event Action<bool> OnWillShowCreative;
    public static event Action<bool> OnDidDismissCreative;

    public static void StartSession(string platformString)
    {
    }

    public static bool HasPendingCreative()
    {
        return pendingCreative;
    }

    public static void ShowCreative()
    {
        pendingCreative = false;
        creativesShown++;
        if (OnWillShowCreative != null)
        {
            OnWillShowCreative(creativeMutesAudio);
        }
        if (!staysOpen)
        {
            CloseCreative();
        }
    }

    public static void CloseCreative()
    {
        if (OnDidDismissCreative != null)
        {
            OnDidDismissCreative(positiveAction);
        }
    }

    public static void ShowMoreGames()
    {
        moreGamesShown++;
    }
}
