using System.Collections.Generic;
using UnityEngine;

public class PlayParticle : MonoBehaviour
{
    [System.Serializable]
    public class PooledParticle
    {
        public string name;
        public Vector3 position;
        public Transform parent;
    }

	public List<ParticleSystem> particles = new List<ParticleSystem>();
	public List<PooledParticle> pooledParticles = new List<PooledParticle>();

	/// <summary>
	/// Indices below particles.Count play that system only if it is active; higher indices look up
	/// pooledParticles after the systems. With 3 systems, index 3 plays pooled entry 0.
	/// </summary>
	public void PlayParticleIndex (int particleIndex)
    {
        if (particleIndex < particles.Count)
        {
            if (particles[particleIndex].gameObject.activeInHierarchy)
            {
                particles[particleIndex].Play();
            }
        }
        else if (particleIndex - particles.Count < pooledParticles.Count)
        {
            PooledParticle pooled = pooledParticles[particleIndex - particles.Count];
            PoolObject poolParticle = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, pooled.name, pooled.parent, pooled.position);
            poolParticle.transform.localScale = Vector3.one;
        }
	}
}
