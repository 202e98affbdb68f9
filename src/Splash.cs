/*
 * Keeps the splash hierarchy alive across scene loads while StartLoading loads the Startup scene
 * asynchronously. The animator stays frozen until the engine's splash screen finishes and is told
 * Loaded once loading completes. The whole root is destroyed when the base layer reaches the Done
 * state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using System.Collections;

public class Splash : MonoBehaviour
{
    public Animator splashAnimator;
    private bool loaded = false;

    private GameObject rootGameObject;
    private AsyncOperation loadOperation;

    private void Awake()
    {
        rootGameObject = transform.root.gameObject;
        DontDestroyOnLoad(rootGameObject);
    }

    private void Update()
    {
        if (SplashScreen.isFinished)
        {
            splashAnimator.speed = 1f;  
        }
        else
        {
            splashAnimator.speed = 0f;
        }

        if (splashAnimator.GetCurrentAnimatorStateInfo(0).IsName("Done"))
        {
            Destroy(rootGameObject);
        }
        else if (loaded)
        {
            splashAnimator.SetBool("Loaded", true);
        }
    }

    public IEnumerator StartLoading()
    {
        loadOperation = SceneManager.LoadSceneAsync("Startup");

        while (!loadOperation.isDone)
        {
            yield return loadOperation;
        }

        loaded = true;
    }
}
