using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Moves the player by physics and draws it through a separate sprite interpolated between fixed
/// steps. Tick and FixedTick are called from outside rather than by Unity.
/// </summary>
public class Player : MonoBehaviour {

	private Rigidbody2D playerRigidbody;
	private BoxCollider2D playerCollider;
	public TrailRenderer trail;
	public Transform playerSprite;
	public Animator playerAnimator;
	public bool isInAir;

	public bool blockInput;
	private bool readjustPosition;
	private bool jumpOnLand;
	private Vector2 startPos;
	private Transform defaultParent;
	private GameObject character;
	private Character characterAnimation;
	private Platform currentPlatform;
	private Transform highestLandedPlatform;
	private float landTimer;
	private RaycastHit2D[] hit = new RaycastHit2D[1];
	private bool justRessurected;
	private bool justTeleported;
	private bool touchDown;
	private bool touchHold;
	private bool touchUp;
	private bool skipToStep;
	private Vector2 skipTarget;
	private CameraAim cameraAim;
	private Splash splashScreen;
	private Vector3 lastPos;
	private float lastRot;
	private Collider2D connectedPlatform;
	public ParticleSystem skipTrailParticle;
	public ParticleSystem skipEndParticle;

	/// <summary>
	/// Must run before Tick, FixedTick or Restart, since those use the cached components and the
	/// spawned character.
	/// </summary>
	public void Setup () {
		Messenger.AddListener<GameEvent>("Game Event", OnGameEvent);
		cameraAim = FindObjectOfType<CameraAim>();
		splashScreen = FindObjectOfType<Splash>();
		playerRigidbody = GetComponent<Rigidbody2D>();
		playerCollider = GetComponent<BoxCollider2D>();
		defaultParent = transform.parent;
		// The bottom platform's landing pulls the player back towards this point, and Restart
		// returns to it.
		startPos = playerRigidbody.position;
		SetSelectedCharacter();
	}

	public void Tick () {
		// Handling player animation
		isInAir = transform.parent == defaultParent;
		// Interpolate beween previous and current position depending on alpha time
		float alpha = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
		// Subtracting -0.1 on z adds 0.1, so the sprite is drawn 0.1 further along z than the
		// body.
		playerSprite.position = Vector3.Lerp(lastPos, transform.position, alpha) - new Vector3(0f, 0f, -0.1f);
		float rotation = Mathf.Lerp(lastRot, playerRigidbody.rotation, alpha);
		playerSprite.rotation = Quaternion.Euler(0f, 0f, rotation);

		// Change trail transparency depending on rising speed and gravity force
		Color newColor = trail.startColor;
		// The trail fades out while falling or standing, and stays visible while rising or during
		// the cannon skip.
		if(playerRigidbody.velocity.y < 0.1f || (!isInAir &&  !skipToStep)){
			newColor.a = Mathf.MoveTowards(newColor.a, 0f, Time.deltaTime * 10f);
		}
		else {
			newColor.a = Mathf.MoveTowards(newColor.a, 0.7f, Time.deltaTime * 10f);
		}
		trail.startColor = newColor;
		trail.endColor = newColor;
		// The trail length in seconds follows the alpha, so it runs from 0 to 0.7 s and shortens
		// as it fades.
		trail.time = newColor.a;

		// Input is ignored while menus, loading, the skip or a teleport (blockInput) are active,
		// but the visual update above still runs.
		if(splashScreen || UIManager.Instance.IsAnyMenuActive() || GameManager.Instance.IsLoadingBackground() || skipToStep || blockInput){
			return;
		}

		// Handling player input
		touchHold = false;
		foreach (Touch touch in Input.touches) { 
			// Test for finger lifting
			if (touch.phase == TouchPhase.Ended) {
				touchUp = true;            
			}
			// Test for finger lowering
			if (touch.phase == TouchPhase.Began) {
				touchDown = true;
			}

			// Test for finger pressing down
			if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved){
				touchHold = true;            
			}
		}
	}

	public void FixedTick () {
		// Saving current position for position interpolation
		lastPos = playerRigidbody.position;
		lastRot = playerRigidbody.rotation;

		// Parenting to scaled platforms can distort the scale, so it is forced back to one every
		// step.
		transform.localScale = Vector3.one;

		if(splashScreen || GameManager.Instance.IsLoadingBackground() || skipToStep){
			if(skipToStep){
				// The velocity points at the target, scaled by distance. The vertical part is
				// clamped to 40–60, so the player always rises and never stalls near the target.
				Vector2 skipDir = -(playerRigidbody.position - skipTarget) * Time.fixedDeltaTime * 100f;
				skipDir.y = Mathf.Clamp(skipDir.y, 40f, 60f);
				playerRigidbody.velocity = skipDir;
				// The skip ends once the target height is reached or passed. The velocity is
				// zeroed so normal falling resumes from there.
				if(playerRigidbody.position.y >= skipTarget.y){
					characterAnimation.ShootWithCannon(false);
					MasterAudio.FadeOutAllOfSound("sfx_cannon_air_loop", 0.1f);
					skipToStep = false;
					playerCollider.enabled = true;
					playerRigidbody.velocity = Vector2.zero;
					ParticleSystem.EmissionModule emission = skipTrailParticle.emission;
					emission.enabled = false;
					skipEndParticle.Play();
				}
			}
			return;
		}

		// Gameplay condition checks
		bool gameOver = GameplayManager.Instance.GetState() == GameplayState.died || GameplayManager.Instance.GetState() == GameplayState.endSession;
		// Only a rise slower than 8 allows the landing probe, so the player is not caught while
		// jumping up through a platform.
		bool slowEnoughToLand = (playerRigidbody.velocity.y <= 8f);

		// Backing up values for interpolation
		Vector2 currentPos = playerRigidbody.position;
		float currentRot = playerRigidbody.rotation;

		// Getting direction player is jumping towards
		Vector2 dir = transform.up;

		if(landTimer > 0f){
			landTimer-=Time.fixedDeltaTime;
		}

		// Player input stuff
		if(touchDown){
			playerAnimator.SetBool("Hold", true);
			touchDown = false;
		}
		playerAnimator.SetFloat("DirX", dir.normalized.x);
		playerAnimator.SetFloat("DirY", dir.normalized.y);

		// Reenabling player collider when stoping the rise
		if(playerRigidbody.velocity.y <= 0f){
			playerCollider.enabled = true;
		}

		if(!isInAir && GameplayManager.Instance.GetState() == GameplayState.playing){
			// jumpOnLand lets a tap made just before touching down trigger the jump as soon as the
			// player lands.
			if(touchUp || jumpOnLand){
				Jump();
			}
		}

		// Raycast to find platform under player's feet
		if(slowEnoughToLand && !gameOver && isInAir){
			// The probe starts half a unit below the centre along the player's up axis and reaches
			// 0.4 further, so it only finds ground right under the feet.
			Vector2 probeOrigin = currentPos - dir * 0.5f;
			int hitCount = Physics2D.RaycastNonAlloc(probeOrigin, -dir, hit, 0.4f);
			if(hitCount > 0 && !hit[0].collider.gameObject.CompareTag("BottomObject")){
				if(touchUp && !justRessurected){
					jumpOnLand = true;
				}
				else if(justRessurected){
					// The ressurect jump doesn't work properly on steep ground, which is why it adds this, in a rare chance that it ends up upside down
					justRessurected = false;
					// Blocks the land effects for 0.15 s after a resurrect touchdown.
					landTimer = 0.15f;
				}
			}
		}

		// "Magnet" rotation towards 0 degrees on land
		if(readjustPosition && isInAir){
			// Both branches level the rotation: during the bottom-platform readjust hop, and while
			// rising fast.
			playerRigidbody.rotation = Mathf.Lerp(currentRot , 0f, Time.fixedDeltaTime * 18f);
		}
		else if(!gameOver && !slowEnoughToLand){
			playerRigidbody.rotation = Mathf.Lerp(currentRot , 0f, Time.fixedDeltaTime * 18f);
		}

		// When game is over simulate player disapearing
		if(currentPos.y < -5f && gameOver){
			playerRigidbody.simulated = false;
			playerRigidbody.rotation = 0f;
		}

		// Reseting touch input
		touchUp = false;
	}

	// The cannon skip skip, starts by parenting the player to the background and making with position towards an exact score
	public void SkipToScore(int score){
		playerCollider.enabled = false;
		skipToStep = true;
		transform.parent = defaultParent;
		connectedPlatform = null;
		// For example, score 20 with distanceBetweenPlatforms 3 gives a target y of 60.5. The
		// extra 0.5 lifts the player above the platform.
		skipTarget = new Vector2(0f, score * LevelManager.Instance.distanceBetweenPlatforms + 0.5f);
		characterAnimation.ShootWithCannon(true);
		ParticleSystem.EmissionModule emission = skipTrailParticle.emission;
		emission.enabled = true;
		MasterAudio.PlaySound("sfx_cannon");
		MasterAudio.PlaySound("sfx_cannon_air_loop");
	}

	// The ressurect jump, places the player back on the highest landed platform
	public void Resurrect(){
		justRessurected = true;
		Vector3 pos = highestLandedPlatform.transform.position + new Vector3(0f, 0.5f, 0f);
		cameraAim.MoveToResurrectPlatform(highestLandedPlatform.transform.position - new Vector3(0f, 2f, 0f));
		characterAnimation.ShootWithCannon(false);
		playerAnimator.SetBool("Hold", false);
		playerAnimator.Play("Waiting");
		playerAnimator.SetBool("Jump", false);
		jumpOnLand = false;
		playerCollider.enabled = false;
		playerRigidbody.position = pos;
		transform.position = pos;
		playerRigidbody.velocity = Vector2.zero;
		playerRigidbody.angularVelocity = 0f;
		playerRigidbody.simulated = true;
		transform.rotation = Quaternion.identity;
		// Parenting after placing the player keeps it at pos, in world space, on a moving
		// platform.
		transform.SetParent(highestLandedPlatform);
		playerCollider.enabled = true;
		characterAnimation.Restart(pos);
		Color newColor = trail.startColor;
		newColor.a = 0f;
		trail.startColor = newColor;
		trail.endColor = newColor;
		trail.Clear();
		transform.localScale = Vector3.one;
	}

	// Player teleports when he jumps locked platform
	public void Teleport(){
		justTeleported = true;
	}

	// Makes the player jump to the direction he faces
	public void Jump () {
		// No jumping during the bottom-platform readjust hop or while a background loads.
		if(readjustPosition || GameManager.Instance.IsLoadingBackground()){
			return;
		}

		touchUp = false;
		jumpOnLand = false;
		transform.parent = defaultParent;
		connectedPlatform = null;
		currentPlatform = null;
		characterAnimation.Jump();
		// If the hold pose is active, releasing it plays the jump; otherwise the jump animation is
		// started from its first frame.
		if(playerAnimator.GetBool("Hold")){
			playerAnimator.SetBool("Hold", false);
		}
		else {
			playerAnimator.Play("Jump", 0, 0f);
			playerAnimator.SetBool("Jump", true);
		}
		// The impulse follows the player's up axis, the way it faces, with a fixed strength of 22.
		playerRigidbody.AddForce((Vector2)transform.up * 22f, ForceMode2D.Impulse);
		playerCollider.enabled = false;
		MasterAudio.PlaySound("sfx_player_jump");
	}

	// Small function to set players anim hold
	public void Hold(bool hold){
		if (playerAnimator)
			playerAnimator.SetBool("Hold", hold);
	}

	void OnCollisionEnter2D (Collision2D col) {
		// Landing on platforms
		readjustPosition = false;
		bool gameOver = GameplayManager.Instance.GetState() == GameplayState.died || GameplayManager.Instance.GetState() == GameplayState.endSession;
		if(gameOver){
			transform.parent = defaultParent;
			connectedPlatform = null;
			return;
		}

		// Checking for the highest platform passed
		if(highestLandedPlatform){
			// Every collision counts, including the bottom object and side hits, so the resurrect
			// point is the highest thing touched.
			if(col.transform.position.y > highestLandedPlatform.position.y){
				highestLandedPlatform = col.transform;
			}
		}
		else{
			highestLandedPlatform = col.transform;
		}

		if(col.gameObject.CompareTag("BottomObject")){
			// On land on bottom object (main platform on the bottom), parents player to it, and also adds an approximation effect
			transform.parent = col.transform;
			connectedPlatform = col.collider;
			// Landing more than 0.5 from the start point on the bottom object makes the player hop
			// back. The horizontal pull is twice the offset, plus an upward impulse of 8.
			if(Vector2.Distance(playerRigidbody.position, startPos) > 0.5f){
				Vector2 diff = startPos - playerRigidbody.position;
				diff *= 2f;
				playerAnimator.Play("Jump", 0, 0f);
				playerAnimator.SetBool("Jump", true);
				playerRigidbody.AddForce(new Vector2(0f, 8f) + diff, ForceMode2D.Impulse);
				readjustPosition = true;
			}
		}
		else {
			// On land on any other platform parents player to them and checks for landing dust particle and scoring
			bool isAbovePlatform = transform.position.y >= col.transform.position.y;
			// Effects only play for an upright landing, within 25°, with both feet, probed 0.25 to
			// each side, over ground.
			if(Vector3.Angle(transform.up, Vector3.up) < 25f && isAbovePlatform){
				Vector2 rightFootProbe = playerRigidbody.position + new Vector2(0.25f, -0.5f);
				Vector2 leftFootProbe = playerRigidbody.position + new Vector2(-0.25f, -0.5f);
				if(Physics2D.Linecast(rightFootProbe, rightFootProbe - Vector2.up) && Physics2D.Linecast(leftFootProbe,leftFootProbe - Vector2.up)){
					Vector3 pos = new Vector3(playerRigidbody.position.x, col.transform.position.y + 0.2f, transform.position.z);
					// landTimer and currentPlatform stop a repeat collision on the same platform
					// from playing dust and sound again.
					if(landTimer <= 0f && !currentPlatform){
						PoolObject particle;
						if(GameManager.Instance.GetCurrentBackground() == GameManager.Background.Ocean){
							particle = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_Land_Ocean", col.transform, pos);
						}
						else{
							particle = PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_Land", col.transform, pos);
						}
						characterAnimation.Land();
						particle.transform.rotation = Quaternion.identity;
						landTimer = 0.15f;
						MasterAudio.PlaySound("sfx_player_land");
					}
					playerAnimator.SetBool("Jump", false);
				}

				// The holding squish effect
				if(playerAnimator.GetBool("Hold") && !currentPlatform){
					playerAnimator.Play("Squish", 0, 0f);
				}
			}
			else if(landTimer <= 0f && isAbovePlatform){
				landTimer = 0.15f;
				MasterAudio.PlaySound("sfx_player_ouch");
			}

			// Cheking if jumped to a platform for score gaining
			if(isAbovePlatform){
				// The player is parented to the transform the platform returns, which may differ
				// from the collider's transform.
				currentPlatform = LevelManager.Instance.GetPlatform(col.transform);
				if(currentPlatform){
					Transform anchor = currentPlatform.PlayerLandedOnPlatform(transform.position, justTeleported);
					transform.parent = anchor;
					connectedPlatform = col.collider;
				}
				// The teleport flag is consumed by the first scoring landing, even when no
				// Platform is found.
				justTeleported = false;
				GameplayManager.Instance.UpdateScore(transform);
			}
		}
		// Hold state
		playerAnimator.SetBool("Hold", touchHold);
	}

	void OnCollisionStay2D (Collision2D col) {
		// Parents player to rotating platform when on land
		bool gameOver = GameplayManager.Instance.GetState() == GameplayState.died || GameplayManager.Instance.GetState() == GameplayState.endSession;
		if(gameOver){
			transform.parent = defaultParent;
			connectedPlatform = null;
			return;
		}
		// Re-attaches only when the touching collider changes, for example when sliding onto
		// another platform without a fresh enter event.
		if(connectedPlatform != col.collider){
			currentPlatform = LevelManager.Instance.GetPlatform(col.transform);
			if(currentPlatform){
				Transform anchor = currentPlatform.PlayerLandedOnPlatform(transform.position, justTeleported);
				transform.parent = anchor;
				connectedPlatform = col.collider;
			}
		}


	}

	void OnCollisionExit2D (Collision2D col) {
		// On leaving a platform, parents player to default parent
		connectedPlatform = null;	
		bool gameOver = GameplayManager.Instance.GetState() == GameplayState.died || GameplayManager.Instance.GetState() == GameplayState.endSession;
		// After game over the player stays parented, unless blockInput is set.
		if(!gameOver || blockInput){
			transform.parent = defaultParent;
			connectedPlatform = null;
		}else{
			return;
		}
		currentPlatform = null;
		jumpOnLand = false;
	}

	void OnTriggerEnter2D (Collider2D col) {
		// On entering deadzone parent player to deafualt and deactivate player collider
		bool gameOver = GameplayManager.Instance.GetState() == GameplayState.died || GameplayManager.Instance.GetState() == GameplayState.endSession;
		if(col.gameObject.CompareTag("KillObject") && !gameOver){
			GameplayManager.Instance.SetState(GameplayState.died);
			transform.parent = defaultParent;
			connectedPlatform = null;
			playerCollider.enabled = false;
		}
	}

	void OnGameEvent(GameEvent gameEvent){
		// Listener is never removed, so a destroyed or inactive player must ignore events.
		if(this == null || !gameObject.activeInHierarchy){
			return;
		}
		switch(gameEvent){
			// When settings change to a different character reflects change to object
			case GameEvent.CHARACTER_CHANGE:
			SetSelectedCharacter();
			break;
		}
	}

	private void SetSelectedCharacter(){
		transform.localScale = Vector3.one;
		GameManager.Character selectedCharacter = GameManager.Instance.GetSelectedCharacter(false);
		if(character){
			Destroy(character);
		}
		// The previous character is destroyed before its replacement is created, so only one is
		// ever attached.
		character = Instantiate(Resources.Load("Characters/" + selectedCharacter.asset, typeof(GameObject))) as GameObject;
		character.transform.SetParent(playerAnimator.transform);
		character.transform.localRotation = Quaternion.identity;
		character.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		character.transform.localPosition = Vector3.zero;
		characterAnimation = character.GetComponent<Character>();
	}

	public void Restart () {
		// Resets player to start position, and all unecessary values
		ParticleSystem.EmissionModule emission = skipTrailParticle.emission;
		emission.enabled = false;
		skipToStep = false;
		justTeleported = false;
		blockInput = false;
		currentPlatform = null;
		justRessurected = false;
		highestLandedPlatform = null;
		jumpOnLand = false;
		readjustPosition = false;
		playerCollider.enabled = true;
		// MovePosition only takes effect on the next physics step, so the transform is also set
		// directly to move the player at once.
		playerRigidbody.MovePosition(startPos);
		transform.position = startPos;
		playerRigidbody.velocity = Vector2.zero;
		playerRigidbody.angularVelocity = 0f;
		transform.rotation = Quaternion.identity;
		transform.parent = defaultParent;
		connectedPlatform = null;
		playerRigidbody.simulated = true;
		characterAnimation.Restart(startPos);
		playerAnimator.SetBool("Hold", false);
		playerAnimator.Play("Waiting");
		playerAnimator.SetBool("Jump", false);
		Vector2 dir = transform.up;
		playerAnimator.SetFloat("DirX", dir.normalized.x);
		playerAnimator.SetFloat("DirY", dir.normalized.y);
		Color newColor = trail.startColor;
		newColor.a = 0f;
		trail.startColor = newColor;
		trail.endColor = newColor;
		trail.Clear();
		transform.localScale = Vector3.one;
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		character.transform.localRotation = Quaternion.identity;
	}
}
