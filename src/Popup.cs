using UnityEngine;

/// <summary>
/// A dialog UIManager shows with PopIn over the active menu; only one popup is open at a time.
/// </summary>
public class Popup : MonoBehaviour
{
    public virtual void Initialize()
    {
    }

    public virtual void Setup()
    {
    }

    public virtual void Tick()
    {
    }

    public virtual void LateTick()
    {
    }

    public void PopOut()
    {
        UIManager.Instance.PopOut(this);
    }
}
