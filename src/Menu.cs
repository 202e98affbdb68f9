using UnityEngine;

/// <summary>
/// A screen UIManager shows with PushIn; only one menu is active at a time.
/// </summary>
public class Menu : MonoBehaviour
{
    public bool isFullscreenMenu;

    // Seconds left of the slide in or out; UIManager counts it down and hides a menu that left.
    [HideInInspector]
    public float transitionTimeLeft;

    public virtual void Initialize()
    {
    }

    public virtual void Setup()
    {
    }

    public virtual void Tick()
    {
    }

    public void PushOut()
    {
        if (UIManager.Instance.GetActiveMenu().menu == this)
        {
            UIManager.Instance.PushOut();
        }
    }
}
