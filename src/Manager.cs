using UnityEngine;

/// <summary>
/// Base of the managers the start object drives: Initialize in Awake, Startup in Start and Tick in
/// Update, in the start object's order.
/// </summary>
public class Manager : MonoBehaviour
{
    public virtual void Initialize()
    {
    }

    public virtual void Startup()
    {
    }

    public virtual void Tick()
    {
    }
}
