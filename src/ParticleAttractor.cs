/*
 * Pulls a particle system's live particles toward this UI element's position each late update and
 * kills any that come within 0.1 units, playing a second effect for each one.
 */
using UnityEngine;

public class ParticleAttractor : MonoBehaviour
{
	public ParticleSystem killParticle;
	public ParticleSystem particleSys;
	ParticleSystem.Particle[] particles = new ParticleSystem.Particle[50];
	RectTransform rectTransform;
	public float power = 5f;

	void Start ()
    {
		rectTransform = GetComponent<RectTransform>();
	}

    void LateUpdate()
    {
        int count = particleSys.GetParticles(particles);
        Vector3 pointPosition = rectTransform.position;

        for (int i = 0; i < count; i++)
        {
            particles[i].position = Vector3.MoveTowards(particles[i].position, pointPosition, power * Time.deltaTime);

            // The Vector2 conversion drops depth, so only x and y decide when a particle has
            // arrived.
            if (Vector2.Distance(particles[i].position, pointPosition) < 0.1f)
            {
                particles[i].remainingLifetime = 0;
                killParticle.Play();
            }
        }

        particleSys.SetParticles(particles, count);
    }
}
