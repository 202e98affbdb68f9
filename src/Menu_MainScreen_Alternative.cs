using UnityEngine;

/// <summary>
/// One optional block of the end screen; Menu_MainScreen shows it and calls Setup when its entry
/// is offered.
/// </summary>
public class Menu_MainScreen_Alternative : MonoBehaviour
{
    public virtual void Setup()
    {
    }
}
