/*
 * On collection, fetches up to enlargenAmount platforms nearest the connected one, then Update
 * enlarges them one at a time and returns this object to the pool once every index has been
 * visited.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Powerup_Enlarger : Powerup {
	public int enlargenAmount = 5;
	public float duration = 4f;
	public ParticleSystem particle;
	private Platform[] closestPlatforms;
	private bool enlargen;
	private int currentEnlargementIndex;
	private float timeBetweenInteractions;

	public override void OnEnable(){
		enlargen = false;
		currentEnlargementIndex = 0;
		timeBetweenInteractions = 0.1f;
		base.OnEnable();
	}

	void Update(){
		CheckIfGameOver();
		if(enlargen){
			if(currentEnlargementIndex >= enlargenAmount){
				PoolManager.Instance.DeactivateFromPool(poolObject);
				return;
			}
			timeBetweenInteractions-= Time.deltaTime;
			if(timeBetweenInteractions <= 0f){
				if(closestPlatforms[currentEnlargementIndex] != null){
					timeBetweenInteractions = 0.2f;
					// The timer is reset to 0.2 just above, so each later platform gets a shorter
					// duration and they all end at about the same time: with duration 4, index 0
					// starts at 0.1s for 4s and index 2 starts at 0.5s for 3.6s, both ending near
					// 4.1s.
					closestPlatforms[currentEnlargementIndex].Enlarge(duration - (timeBetweenInteractions * currentEnlargementIndex));
					HUD.Instance.SetupTimer(closestPlatforms[currentEnlargementIndex].interpolation, duration - (timeBetweenInteractions * currentEnlargementIndex), new Vector3(0f, 0f, -2f));
					MasterAudio.PlaySound("sfx_powerup_enlarger_target");
					currentEnlargementIndex++;
				}
				else
				{
					// A null slot is skipped without resetting the timer, so the next platform is
					// handled on the following frame.
					currentEnlargementIndex++;
				}
			}
		}
	}

	// Overrides main powerup activation method and setups up the closest platforms with enlarged effect
	public override void Collected ()
	{
		closestPlatforms = LevelManager.Instance.GetClosestPlatforms(connectedPlatform, enlargenAmount);
		enlargen = true;
		particle.Stop();
		MasterAudio.PlaySound("sfx_powerup_enlarger");
		base.Collected ();
	}

}
