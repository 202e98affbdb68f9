/*
 * Runs a coroutine from code that has no MonoBehaviour: each call creates a host object kept
 * across scene loads, runs the routine nested inside it, and destroys the host when the routine
 * completes.
 */
using UnityEngine;
using System.Collections;

public class Coroutiner
{
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        GameObject coroutingGameObject = new GameObject("Coroutiner");
        CoroutinerInstance corInstance = coroutingGameObject.AddComponent<CoroutinerInstance>();
        return corInstance.ProcessWork(iterationResult);
    }
}

public class CoroutinerInstance : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
