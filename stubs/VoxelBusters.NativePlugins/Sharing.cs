// Stand-in for VoxelBusters Native Plugins' sharing and UI (the SDK is not available here).
using System;

namespace VoxelBusters.NativePlugins
{
    public enum eShareOptions
    {
    }

    public enum eShareResult
    {
        CLOSED,
        COMPLETED
    }

    public class ShareSheet
    {
        public string Text;
        public string URL;
        public string ImagePath;
        public eShareOptions[] ExcludedShareOptions;

        public void AttachImageAtPath(string imagePath)
        {
            ImagePath = imagePath;
        }
    }

    public class Sharing
    {
        public static eShareResult result = eShareResult.COMPLETED;
        public static ShareSheet lastShown;

        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            lastShown = sheet;
            // Calls back at once with the set result; the plugin's native sheet reports only once
            // dismissed.
            onCompletion(result);
        }
    }

    public class UIHandler
    {
        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }

    public static class NPBinding
    {
        public static readonly Sharing Sharing = new Sharing();
        public static readonly UIHandler UI = new UIHandler();
    }
}
