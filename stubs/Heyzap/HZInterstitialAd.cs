// Stand-in for Heyzap's HZInterstitialAd (the SDK is not available here).
namespace Heyzap
{
    public class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static bool available = true;
        public static int shown;

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch(string tag)
        {
        }

        public static bool IsAvailable(string tag)
        {
            return available;
        }

        public static void ShowWithOptions(HZShowOptions showOptions)
        {
            shown++;
            if (listener != null)
            {
                AdDisplayListener l = listener;
                string tag = showOptions.Tag;
                // The SDK reports back after ShowWithOptions returns: on the next frame, in order.
                UnityEngine.Host.later.Add(() =>
                {
                    l("show", tag);
                    l("hide", tag);
                });
            }
        }
    }
}
