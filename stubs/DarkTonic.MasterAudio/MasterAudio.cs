// Stand-in for Dark Tonic's Master Audio (the package is not available here).
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static readonly List<string> played = new List<string>();
        public static readonly List<string> playing = new List<string>();

        public static bool MixerMuted { get; set; }
        public static bool PlaylistsMuted { get; set; }

        public static void PlaySound(string sType)
        {
            played.Add(sType);
            playing.Add(sType);
        }

        public static void StopAllOfSound(string sType)
        {
            playing.RemoveAll(s => s == sType);
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
            // Ignores fadeTime and stops the sound at once, where Master Audio fades it out over
            // that time.
            playing.RemoveAll(s => s == sType);
        }
    }
}
