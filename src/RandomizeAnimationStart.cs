/*
 * Sets the Animator's playback time to a random point in Start.
 */
using UnityEngine;

public class RandomizeAnimationStart : MonoBehaviour
{
	void Start ()
    {
	    GetComponent<Animator>().SetTime(Random.Range(0.0f,1.0f));
	}
}
