/*
 * Plays or stops a MasterAudio sound chosen by index from an inspector list; indices past the end
 * and null names are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class PlaySound : MonoBehaviour
{
	public List<string> sounds;

	public void PlaySoundEffect(int index)
    {
        if (index < sounds.Count && sounds[index] != null)
        {
            MasterAudio.PlaySound(sounds[index]);
        }
    }

    public void StopSoundEffect(int index)
    {
        if (index < sounds.Count && sounds[index] != null)
        {
            MasterAudio.StopAllOfSound(sounds[index]);
        }
    }
}
