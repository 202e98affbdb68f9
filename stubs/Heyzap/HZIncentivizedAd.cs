// Stand-in for Heyzap's HZIncentivizedAd (the SDK is not available here).
namespace Heyzap
{
    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static bool available = true;
        public static bool watchedToEnd = true;
        public static int shown;
        public static int fetched;

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            fetched++;
        }

        /// <summary>
        /// Returns available whether or not Fetch ran, where Heyzap's returns true only once a
        /// fetched ad is ready.
        /// </summary>
        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            shown++;
            if (listener != null)
            {
                AdDisplayListener l = listener;
                string result = watchedToEnd ? "incentivized_result_complete" : "incentivized_result_incomplete";
                // The SDK reports back after Show returns: on the next frame, in order.
                UnityEngine.Host.later.Add(() =>
                {
                    l("show", "default");
                    l(result, "default");
                    l("hide", "default");
                });
            }
        }
    }
}
