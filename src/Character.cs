using UnityEngine;

/// <summary>
/// Sits on a character prefab and drives its Animator for the player: cannon flight, jump, landing
/// and restart.
/// </summary>
public class Character : MonoBehaviour
{
    private Animator characterAnimator;

    void Awake()
    {
        characterAnimator = GetComponentInChildren<Animator>();
    }

    public void ShootWithCannon(bool shoot)
    {
        characterAnimator.SetBool("Cannon", shoot);
    }

    public void Jump()
    {
        characterAnimator.SetTrigger("Jump");
    }

    public void Land()
    {
        characterAnimator.SetTrigger("Land");
    }

    /// <summary>
    /// Back to the idle pose out of any cannon flight. The character follows the player as its
    /// child, so the position the player restarts at needs no move here.
    /// </summary>
    public void Restart(Vector3 position)
    {
        characterAnimator.SetBool("Cannon", false);
        characterAnimator.Play("Idle", 0, 0f);
    }

    public void SetToUILayer(string layerName)
    {
        gameObject.SetLayerRecursively(layerName);
    }
}
