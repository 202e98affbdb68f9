using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts a scene: in the splash scene it begins loading Startup; in Startup it runs the managers
/// in order (Initialize on Awake, Startup on Start, Tick on Update).
/// </summary>
public class GameStart : MonoBehaviour
{
    public Splash splash;
    public List<Manager> managers = new List<Manager>();

    private void Awake()
    {
        for (int i = 0; i < managers.Count; i++)
        {
            managers[i].Initialize();
        }
    }

    private void Start()
    {
        if (splash)
        {
            Coroutiner.StartCoroutine(splash.StartLoading());
        }
        for (int i = 0; i < managers.Count; i++)
        {
            managers[i].Startup();
        }
    }

    private void Update()
    {
        for (int i = 0; i < managers.Count; i++)
        {
            managers[i].Tick();
        }
    }
}
