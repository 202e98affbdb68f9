using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Prebuilds a fixed pool of streaks, one for each platform that can receive a coin.
/// </summary>
public class Powerup_CoinSpawner : Powerup {
	public Powerup_CoinSpawner_Streak streakTemplate;
	public int amount = 10;
	private Powerup_CoinSpawner_Streak[] streaks;

	void Awake(){
		// amount must not change after Awake, since Collected indexes streaks by platform position
		// up to amount.
		streaks = new Powerup_CoinSpawner_Streak[amount];
		Transform parent = GameObject.Find("PowerupEffects").transform;
		for(int i = 0; i < amount; i++){
			Powerup_CoinSpawner_Streak streak = Instantiate(streakTemplate);
			streak.transform.SetParent(parent);
			streak.gameObject.SetActive(false);
			streaks[i]= streak;
		}
	}	

	void Update(){
		CheckIfGameOver();
	}

	// Overrides main powerup activation method and starts up streaks before calling the main powerup activation method
	public override void Collected () {
		// Finds the closest platform to the powerup that doesn't have a coin
		Platform[] platforms = LevelManager.Instance.GetClosestPlatforms(connectedPlatform, amount);
		for(int i = 0; i < platforms.Length; i++){
			// Null slots and platforms that already hold a coin are skipped, leaving that streak
			// idle.
			if(platforms[i] && !platforms[i].coin){
				streaks[i].transform.position = transform.position;
				streaks[i].gameObject.SetActive(true);
				streaks[i].Setup(platforms[i]);
			}
		}
		MasterAudio.PlaySound("sfx_powerup_coin");
		base.Collected();
		// The streaks live under PowerupEffects, so they keep flying after this pick-up returns to
		// the pool.
		PoolManager.Instance.DeactivateFromPool(poolObject);
	} 
}
