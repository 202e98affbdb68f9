/*
 * Returns this pooled particle object to the pool through PoolManager once its particle system has
 * stopped, checked every frame.
 */
using UnityEngine;

public class ResetParticle : MonoBehaviour
{
    private ParticleSystem particle;
    private PoolObject poolObject;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        poolObject = GetComponent<PoolObject>();
    }

    void Update ()
    {
	    if (particle.isStopped)
        {
            PoolManager.Instance.DeactivateFromPool(poolObject);
        }
	}
}
