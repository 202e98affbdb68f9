/*
 * On collection, requests one more nearest platform than straigtenAmount, passing an extra flag to
 * GetClosestPlatforms. Update then sets the platforms static one at a time, every 0.2 seconds,
 * starting 0.1 seconds after collection. The first platform gets its horizontal offset from the
 * player and the rest get zero. The pool object is released once the index reaches
 * straigtenAmount.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Powerup_StraightLine : Powerup {
	public int straigtenAmount = 5;
	public float duration = 5f;
	public ParticleSystem particle;
	private Transform playerTransform;
	private Platform[] closestPlatforms;
	private bool straighten;
	private int currentStraightenIndex;
	private float timeBetweenInteractions;

	void Awake(){
		// Finds the player's transform
		GameObject player = GameObject.Find("Player");
		if (player) {
			playerTransform = player.transform;
		}
	}

	public override void OnEnable(){
		straighten = false;
		currentStraightenIndex = 0;
		timeBetweenInteractions = 0.1f;
		// Finds the player's transform if it hasn't been found yet
		if (playerTransform == null) {
			GameObject player = GameObject.Find("Player");
			if (player) {
				playerTransform = player.transform;
			}
		}
		base.OnEnable();
	}

	void Update(){
		CheckIfGameOver();
		if(straighten){
			if(currentStraightenIndex >= straigtenAmount){
				PoolManager.Instance.DeactivateFromPool(poolObject);
			}
			timeBetweenInteractions-= Time.deltaTime;
			if(timeBetweenInteractions <= 0f){
				timeBetweenInteractions = 0.2f;
				if(closestPlatforms[currentStraightenIndex] != null){
					if(currentStraightenIndex == 0){
					// diff is platform x minus player x, so a platform at 3 and a player at 1 give
					// 2. Durations shrink by 0.2 per index, so with duration 5, index 2 gets 4.6.
					float diff = closestPlatforms[currentStraightenIndex].transform.position.x - playerTransform.position.x;
					closestPlatforms[currentStraightenIndex].SetToStatic(diff, duration - (timeBetweenInteractions * currentStraightenIndex));
					}
					else
					{
						closestPlatforms[currentStraightenIndex].SetToStatic(0f, duration - (timeBetweenInteractions * currentStraightenIndex));
					}
					HUD.Instance.SetupTimer(closestPlatforms[currentStraightenIndex].interpolation, duration - (timeBetweenInteractions * currentStraightenIndex), new Vector3(0f, 0f, -2f));
					currentStraightenIndex++;
				}
				else
				{
					currentStraightenIndex++;
				}
			}
		}
	}

	// Overrides main powerup activation method and setups up the closest platforms with sraighten effect
	public override void Collected ()
	{
		closestPlatforms = LevelManager.Instance.GetClosestPlatforms(connectedPlatform, straigtenAmount + 1, true);
		straighten = true;
		MasterAudio.PlaySound("sfx_powerup_straightline");
		particle.Stop();
		base.Collected ();
	}

}
