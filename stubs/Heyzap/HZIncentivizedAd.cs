// Stand-in for Heyzap's HZIncentivizedAd (the SDK is not available here).
namespace Heyzap
{
    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static bool available = true;
        public static bool watchedToEnd = true;
        public static int shown;

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            shown++;
            if (listener != null)
            {
                listener("show", "default");
                listener(watchedToEnd ? "incentivized_result_complete" : "incentivized_result_incomplete", "default");
                listener("hide", "default");
            }
        }
    }
}
