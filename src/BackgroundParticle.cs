using UnityEngine;

public class BackgroundParticle : MonoBehaviour {

	// A link to the background object to use its transition timing
	public Background background;
	public AnimationCurve spawnCurve;

	// Reference to the particle rate
	public ParticleSystem particle;
	private ParticleSystem.EmissionModule emission;
	private float spawnValue;

	void Start () {
		// Read once so the curve always scales the original rate; reading it each frame would
		// compound the scaling toward zero.
		spawnValue = particle.emission.rateOverTime.constant;	
	}
	
	void Update () {
		ParticleSystem.EmissionModule em = particle.emission;
		float curveValue = spawnCurve.Evaluate(background.GetNormalizedTime());
		// Curve value 0.5 on a base of 40 gives 20 particles per second.
		em.rateOverTime = new ParticleSystem.MinMaxCurve(spawnValue * curveValue);
	}

	public void CacheParticle() {
		particle = GetComponent<ParticleSystem>();
	}
}
