/*
 * Powerup that, once collected, hops the player across up to skipAmount platforms ahead, one hop
 * every 0.2 seconds. It reparents the player to each platform's anchor, then restores input and
 * returns itself to the pool. Awake needs scene objects named "Player" and "PowerupEffects".
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Powerup_Teleport : Powerup
{
    
    public int skipAmount = 5;
    
    public ParticleSystem teleportParticleTemplate;
    public ParticleSystem particle;
    private Player player;
    private Transform playerTransform;
    public Platform[] closestPlatforms;
    private bool teleport;
    private int currentTeleportIndex;
    private float timeBetweenTeleports;
    private ParticleSystem teleportParticle;

    void Awake()
    {          
        player = GameObject.Find("Player").GetComponent<Player>();
        var effects = GameObject.Find("PowerupEffects").transform;
        playerTransform = player.transform;
        teleportParticle = Instantiate<ParticleSystem>(teleportParticleTemplate);
        teleportParticle.transform.SetParent(effects);
    }

    /// <summary>
    /// Resets the hop state on each enable so a pooled instance starts fresh.
    /// </summary>
    public override void OnEnable()
    {
        teleport = false;
        currentTeleportIndex = 0;
        timeBetweenTeleports = 0;
        base.OnEnable();
    }

    void Update()
    {
        CheckIfGameOver();
        if (teleport)
        {
            timeBetweenTeleports -= Time.deltaTime;
            // The timer starts at 0, so the first hop comes on the first frame after Collected.
            // With five platforms, hops run at about 0, 0.2, 0.4, 0.6 and 0.8 seconds, and the
            // stop at index 5 comes at about 1.0 seconds.
            if (timeBetweenTeleports <= 0)
            {
                bool stop = false;
                if (currentTeleportIndex < closestPlatforms.Length)
                {
                    if (closestPlatforms[currentTeleportIndex] != null)
                    {
                        GameManager.Instance.renderInfo.player.Teleport();

                        // Lifts the anchor to a fixed local height before the player is parented
                        // to it and zeroed on it.
                        closestPlatforms[currentTeleportIndex].playerAnchor.localPosition = new Vector3(0, 0.65f,0);
                        playerTransform.parent = closestPlatforms[currentTeleportIndex].playerAnchor;
                        playerTransform.localPosition = Vector3.zero;
                        playerTransform.rotation = Quaternion.identity;
                        teleportParticle.transform.position = playerTransform.position;
                        teleportParticle.Emit(1);
                        PoolManager.Instance.ActivateFromPool(PoolManager.ItemType.Effect, "Particle_TeleportPoff", null, playerTransform.position);
                    }
                    else
                    {
                        // A null entry ends the sequence early, even if later entries exist.
                        stop = true;
                    }
                }
                else
                {
                    //hit the end of the array
                    stop = true;
                }

                timeBetweenTeleports = 0.2f;
                currentTeleportIndex += 1;
                if (stop)
                {
                    // Stopping gives input back and clears the airborne flag before the powerup
                    // goes back to the pool.
                    player.blockInput = false;
                    player.isInAir = false;
                    PoolManager.Instance.DeactivateFromPool(this.poolObject);
                }                
            }
        }

    }

    public override void Collected()
    {
        // Platforms are picked relative to the platform this powerup sits on; input stays blocked
        // until Update finishes the hops.
        closestPlatforms = LevelManager.Instance.GetClosestPlatforms(connectedPlatform, skipAmount, false);
        teleport = true;
        particle.Stop();
        MasterAudio.PlaySound("sfx_powerup_teleport");
        player.blockInput = true;
        base.Collected();
    }

}
