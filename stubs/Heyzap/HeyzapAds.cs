// Stand-in for the Heyzap ads SDK entry point (the SDK is not available here).
namespace Heyzap
{
    public class HeyzapAds
    {
        public static int testSuitesShown;

        public static void Start(string publisherId, int options)
        {
        }

        public static void ShowMediationTestSuite()
        {
            testSuitesShown++;
        }
    }
}
