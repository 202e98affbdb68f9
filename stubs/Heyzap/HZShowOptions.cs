// Stand-in for Heyzap's HZShowOptions (the SDK is not available here).
namespace Heyzap
{
    public class HZShowOptions
    {
        public string Tag = "default";
    }
}
