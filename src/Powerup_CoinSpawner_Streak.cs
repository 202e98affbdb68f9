using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Flies from a collected pick-up to a platform in a curve, then attaches a timed coin there.
/// </summary>
public class Powerup_CoinSpawner_Streak : MonoBehaviour {
	[HideInInspector] public Platform target;
	public ParticleSystem streakParticle;
	public SpriteRenderer coinIcon;
	private Vector2 randomDirection;
	private float curveTimer;
	private bool reachedTarget;

	void Awake(){
		// To know when a restart happens
		Messenger.AddListener<GameplayState>("Gameplay Event", OnGameEvent);
	}
	void Update(){
		// Moving towards target
		if(target && !reachedTarget){
			// Aims 0.75 above the platform's origin, which is where the coin is placed.
			Vector3 pos = target.transform.position + new Vector3(0f, 0.75f, 0f);
			// When reaches target gives the coin to the target platform
			if(Vector2.Distance(transform.position, pos) <= 0.2f){
				ReachedTarget();
			}
			else{
				transform.position = Vector3.MoveTowards(transform.position, pos, Time.deltaTime * 15f);
				// The side drift starts at full randomDirection and shrinks to nothing over 1 s,
				// bending the path early on. MoveTowards then draws it onto the target.
				Vector3 drift = Vector3.Lerp(Vector3.zero, randomDirection, curveTimer);
				transform.position += drift * Time.deltaTime;
				if(curveTimer > 0f){
					curveTimer -= Time.deltaTime;
					if(curveTimer < 0f){
						curveTimer = 0f;
					}
				}
			}
		}
		else if(streakParticle.particleCount == 0){
			// This occurs when the streak is over and dies out going towards it's intended target
			if(target){
				Vector3 pos = target.transform.position + new Vector3(0f, 0.75f, 0f);
				transform.position = Vector3.MoveTowards(transform.position, pos, Time.deltaTime * 15f);
				gameObject.SetActive(false);
			}
			else{
				gameObject.SetActive(false);
			}
		}
	}

	public void Setup (Platform targetPlatform) {
		// Reseting streak and making it go towards target
		float forceX = Random.Range(-20f, 20f);
		// The vertical drift is always between -15 and -20, so it starts by dipping downward.
		float forceY = Random.Range(-15f, -20f);
		randomDirection = new Vector3(forceX, forceY, 0f);
		coinIcon.enabled = true;
		reachedTarget = false;
		target = targetPlatform;
		curveTimer = 1f;
	}

	private void ReachedTarget () {
		// Activates the timed coin and hooks it up to closest platform, as well as activate end effects and sound and start gameobject decay
		if(target){
			// Spawned off to the side at x 100, then moved onto the platform right away.
			PoolObject coin = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Coin, "CoinTimed", null, new Vector3(100f, 0f, 0f));
			PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_CoinSpawn", null, target.transform.position + new Vector3(0f, 0.75f, 0f));
			MasterAudio.PlaySound("sfx_powerup_coin_poff");
			coin.transform.SetParent(target.interpolation);
			coin.transform.localPosition = new Vector3(0f, 0.75f, 0f);
			target.coin = coin;
			coinIcon.enabled = false;
			reachedTarget = true;
			// The HUD shows a 5 s timer above the coin.
			HUD.Instance.SetupTimer(coin.transform, 5f, new Vector3(0f, -0.6f, -2f));
			streakParticle.Stop();
		}
		else {
			gameObject.SetActive(false);
		}
	}

	void OnGameEvent(GameplayState state){
		// Listener is never removed. Inactive streaks also skip restarts, but they are already
		// off.
		if(this == null || !gameObject.activeInHierarchy){
			return;
		}
		// On restart, resets the streak
		if(state == GameplayState.restart){
			Restart();
		}
	}

	void Restart () {
		// Makes streak target null and deactivate
		target = null;
		gameObject.SetActive(false);
	}
}
