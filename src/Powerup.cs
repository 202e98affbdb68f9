/*
 * Base for pickups placed on a platform: a Player-tagged trigger inside that platform calls
 * Collected, which subclasses override to add their effect and then chain to this version for the
 * shared particle, icon hiding and usage report. OnEnable resets state so pooled instances can be
 * reused.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {
	public GameObject powerupIcon;
	public PoolObject poolObject;
	public Animator powerupAnimator;
	[HideInInspector] public Platform connectedPlatform;
	private bool collected;
	private bool scaleOut;

	public virtual void OnEnable(){
		collected = false;
		scaleOut = false;
		powerupIcon.SetActive(true);
	}

	// Main powerup activation method
	public virtual void Collected () {
		collected = true;
		PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_CollectCoin", null, transform.position + new Vector3(0f, 0f, -1f));
		powerupIcon.SetActive(false);
		GameplayManager.Instance.UsedPowerup();
	}

	public void CheckIfGameOver(){
		bool gameOver = GameplayManager.Instance.GetState() == GameplayState.endSession;
		// Only endSession, not died, starts the move-out, and scaleOut stops the trigger from
		// being set again every frame.
		if(gameOver && !scaleOut){
			ScaleOut();
		}	
	}

	public void ScaleOut(){
		scaleOut = true;
		if(powerupAnimator.isInitialized){
			powerupAnimator.SetTrigger("Move Out");
		}	
	}

	// Player jumps to locked platform and collides with
	void OnTriggerEnter2D (Collider2D col) {
		if(col.CompareTag("Player") && !collected){
			if(connectedPlatform.IsInsidePlatform(col.transform.position)){
				Collected();
			}
		}
	}
}
