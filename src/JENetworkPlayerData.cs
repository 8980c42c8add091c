/*
 * Networked player object that keeps health and the chosen unit model in sync between server and
 * clients. On the owning client, Update moves this object to follow the sniper unit with a small
 * velocity lead, and scope and respawn events are forwarded to the server as Commands. On every
 * other client, Update builds a pooled unit visual for selectedVisualUnit and pulls it toward this
 * object. Damage seen on that visual goes back through TakeDamage, which relays to the server via
 * localPlayer. Respawn flows RespawnComplete, then CmdRespawn on the server, then Respawn or
 * requestRespawnEvent, then RpcRespawn on all clients.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Assets.Scripts.System.Common;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Audio;
using Path = JavelinAssets.Common.Path;
using Assets.Scripts.LevelDesign;
using JavelinAssets.Common;

#pragma warning disable 618

public partial class JENetworkPlayerData : NetworkBehaviour 
{
    public const int maxHealth = 100;

    /// <summary>
    /// The hook suppresses UNET's automatic field assignment, so OnChangeHealth must write
    /// currentHealth itself.
    /// </summary>
    [SyncVar(hook = "OnChangeHealth")]
	public int currentHealth = maxHealth;

    /// <summary>
    /// Index into JENetworkManager.Singleton.unitsToSelectFrom, and is read every frame by Update.
    /// </summary>
    [SyncVar(hook = "OnUnitChange")] 
    public int selectedVisualUnit;

    /// <summary>
    /// Commands can only be sent from the locally owned player object, so remote copies route
    /// damage through this reference.
    /// </summary>
    public static JENetworkPlayerData localPlayer;

    [NonSerialized]
    public float                    deltaFrameOffset = 0.25f;

    /// <summary>
    /// Client-side health prediction, used to detect when a remote visual's health drifts from what
    /// was already reported.
    /// </summary>
    private int                     localHealth = maxHealth;
    public  JETDUnit                localVisual;
    /// <summary>
    /// Index of the unit currently built as localVisual; -1 forces CreateVisualRepresentation to
    /// rebuild on the next Update.
    /// </summary>
    private int                     createdUnit = -1;
    private bool                    readySent = false;

    /// <summary>
    /// When a handler is set, the server leaves respawning to it instead of calling Respawn
    /// directly.
    /// </summary>
    public Action<JENetworkPlayerData>   requestRespawnEvent;

    /// <summary>
    /// Created lazily on the first remote shot and reused for later ones.
    /// </summary>
    private JERecyclePool               projectiles;

    public int                                      initialPlayerID;

    public class SyncListSpawnData : SyncListStruct<SpawnData> {}
    public SyncListSpawnData                   m_pows = new SyncListSpawnData();

    [ClientRpc]
    public void RpcHideGame()
    {
        JENetworkManager.HideGame();
    }

    [ClientRpc]
    public void RpcShowGame()
    {
        JENetworkManager.ShowGame();
    }

    /// <summary>
    /// Runs only on the owning client, hiding the game and subscribing to the scope's bullet and
    /// respawn events before publishing itself as localPlayer.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        JENetworkManager.HideGame();
        SniperScope.instance.FireBulletEvent    += BulletFired;
        SniperHealth.Current.respawnTriggeredEvent += RespawnComplete;

        localPlayer = this;
    }

    /// <summary>
    /// Resets health locally before asking the server to respawn. When this runs during
    /// RpcRespawn's own SniperHealth.Current.Respawn call, isRespawning is set and no second
    /// request is sent.
    /// </summary>
    void RespawnComplete()
    {
        createdUnit = -1;
        currentHealth = localHealth = maxHealth;
        if (isRespawning)
        {
            return;
        }
        CmdRespawn(initialPlayerID);
    }

    [Command]
    void CmdRespawn(int player)
    {
        if(requestRespawnEvent != null)
        {
            requestRespawnEvent(this);
        }
        else
        {
            Respawn();
        }
    }

    /// <summary>
    /// Health is set to maxHealth on the server both before and after the Rpc call, so the synced
    /// value and the Rpc both carry full health.
    /// </summary>
    public void Respawn()
    {
        if(isServer)
        {
            currentHealth = localHealth = maxHealth;
            RpcRespawn(initalRespawnPos, initialLookDir, initialPlayerID);
            currentHealth = localHealth = maxHealth;
        }
    }

    void BulletFired(SniperTravelBullet.Bullet bullet, SniperWeapon weapon)
    {
        CmdFire((int)weapon.weaponType, bullet.ray.direction);
    }

    /// <summary>
    /// Skipped on the owning client, which already sees its own shot. Other copies play the fire
    /// animation and launch a projectile from the visual's headshot location along dir.
    /// </summary>
    [ClientRpc]
    public void RpcClientBulletFired(int spawntype, Vector3 dir)
    {
        if(!isLocalPlayer)
        {
            if(localVisual.attackSystem != null && localVisual.attackSystem.fire != null)
            {
                localVisual.tdAnimation.PlayAction(localVisual.attackSystem.fire, localVisual.SlowFactor);
            }

            if (JENetworkManager.Singleton.fireProjectile != null)
            {
                if (projectiles == null)
                {
                    projectiles     = JERecyclePool.CreateRecyclePool(JENetworkManager.Singleton.fireProjectile.gameObject, false);
                }
                
                GameObject production = projectiles.Create(localVisual.GetHealth().GetDamageTypeLocation(Globals.DamageType.Headshot).transform.position, Quaternion.LookRotation(dir), -1);

                Projectile projectile = production.GetComponent<Projectile>();

                projectile.SetAttackZone(null, null, null, 0, Globals.DamageType.Normal, null, Vector3.zero, false);
                // Deactivates the projectile when it finishes instead of destroying it.
                projectile.OnFinished = ProjectileFinished;
            }
        }
    }

    public void ProjectileFinished(GameObject obj)
    {
        obj.SetActive(false);
    }

    [ClientRpc]
    public void RpcStartPath(int path)
    {
        if(isLocalPlayer)
        {
            if(JENetworkManager.Singleton.playerStartPaths.Count > path)
            {
                SniperMouse.ResetRotation();

                // Disabling and re-enabling the component restarts it even if it was already
                // enabled.
                JENetworkManager.Singleton.playerStartPaths[path].enabled = false;
                JENetworkManager.Singleton.playerStartPaths[path].enabled = true;
                if (JENetworkManager.Singleton.forceLook != null)
                {
                    JENetworkManager.Singleton.forceLook.trackObject = JENetworkManager.Singleton.playerStartPaths[path].gameObject;
                    JENetworkManager.Singleton.forceLook.gameObject.SetActive(true);
                    JENetworkManager.Singleton.forceLook.TimeToReachTarget = 0.5f;
                    // Removing the handler before adding it keeps repeated calls from stacking
                    // subscriptions.
                    JENetworkManager.Singleton.forceLook.detectedTargetInSight -= ForceLookAtCompleted;
                    JENetworkManager.Singleton.forceLook.detectedTargetInSight += ForceLookAtCompleted;
                }
            }
        }
    }

    void ForceLookAtCompleted(SniperTutorialLookAndFire lookat)
    {
        if(lookat != null)
        {
            lookat.detectedTargetInSight -= ForceLookAtCompleted;
        }
        JENetworkManager.Singleton.forceLook.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sent to all clients. It stores the spawn data so a later Respawn on this client reuses it,
    /// and places either the sniper unit (owner) or the remote visual and its agent (others).
    /// </summary>
    [ClientRpc]
    public void RpcRespawn(Vector3 newPos, Vector3 lookDir,int playerID)
    {
        currentHealth = localHealth = maxHealth;
        initalRespawnPos = newPos;
        initialLookDir = lookDir;
        initialPlayerID = playerID;
        transform.position = newPos;
        transform.rotation = Quaternion.LookRotation(lookDir);
        
        if(isLocalPlayer)
        {
            if(SniperHealth.Current.GetTDUnit.GetHealth().IsDead)
            {
                // The flag lets RespawnComplete skip sending CmdRespawn if
                // SniperHealth.Current.Respawn raises respawnTriggeredEvent during this call.
                isRespawning = true;
                SniperHealth.Current.Respawn();
                isRespawning = false;
            }
            SniperHealth.Current.GetTDUnit.transform.position = transform.position = newPos;
            Quaternion rot = Quaternion.LookRotation(lookDir);
            
            transform.rotation =  rot;
            SniperHealth.Current.GetTDUnit.transform.rotation = rot;
        }
        else
        {
            // Forces the remote visual to be rebuilt on the next Update.
            createdUnit = -1;
            if(localVisual != null)
            {
                if(localVisual.motionController != null && localVisual.motionController.GetComponent<JETDUnitHumanMotion>() != null)
                {
                    localVisual.motionController.GetComponent<JETDUnitHumanMotion>().backwardsFactor = 1;
                }
                if(localVisual.GetComponent<JETDUnitPlayerController>() != null && localVisual.GetComponent<JETDUnitPlayerController>().agent != null)
                {
                    localVisual.GetComponent<JETDUnitPlayerController>().agent.debugTarget = gameObject;
                    localVisual.GetComponent<JETDUnitPlayerController>().agent.gameObject.transform.position = newPos;
                }
                localVisual.gameObject.transform.position = newPos;
                localVisual.gameObject.transform.rotation = Quaternion.LookRotation(lookDir);
            }
        }
    }

    [NonSerialized]
    private bool                     isRespawning = false;

    [Command]
    void CmdTakeDamage(int player, int amount)
    {
        // Applies damage to the player whose initialPlayerID matches, which need not be the player
        // that sent the Command.
        if(isServer)
        {
            JENetworkPlayerData other = JENetworkManager.GetPlayer(player);
            if (other != null)
            {
                other.TakeDamage(amount);
            }
        }
    }

    public Action<JENetworkPlayerData>   playerDiedEvent;

    /// <summary>
    /// On a client, health is lowered only locally, and the server is told through localPlayer. On
    /// the server the synced value changes and playerDiedEvent fires on each hit that leaves health
    /// at zero or below.
    /// </summary>
    public void TakeDamage(int amount)
    {
        if (!isServer)
        {
			localHealth -= amount;

            localPlayer.CmdTakeDamage(initialPlayerID, amount);
			return;
		}

		currentHealth = currentHealth - amount;
		localHealth = currentHealth;
		if (currentHealth <= 0)
		{
		    if(playerDiedEvent != null)
		    {
		        playerDiedEvent(this);
		    }
		}
    }

    private int lastVisualUnit = -1;
    /// <summary>
    /// Called every frame from Update, not just by the SyncVar hook, so remote copies build their
    /// visual even without a change notification.
    /// </summary>
    void OnUnitChange(int visualUnit)
    {
        lastVisualUnit = visualUnit;
        if(isLocalPlayer)
        {
            return;
        }
        CreateVisualRepresentation(visualUnit);
    }

    /// <summary>
    /// Rebuilds only when the requested index differs from createdUnit. The old visual is
    /// deactivated, and the new one is pulled from the pool at this transform with maxHealth and
    /// the current synced health.
    /// </summary>
    void CreateVisualRepresentation(int visualUnit)
    {
        if (visualUnit != createdUnit)
        {
            if (localVisual != null)
            {
                localVisual.gameObject.SetActive(false);
            }
            localVisual = JERecyclePool.Create(null, (JENetworkManager.Singleton.unitsToSelectFrom[visualUnit]).gameObject, transform.position, transform.rotation, -1, true).GetComponent<JETDUnit>();
            localVisual.GetHealth().SetNewMaxHealth(maxHealth);
            localVisual.GetHealth().CurrentHealth     = currentHealth;
            createdUnit = visualUnit;
        }
    }
    

    void OnChangeHealth(int health)
    {
        currentHealth = localHealth = health;

        if(isLocalPlayer)
        {
            // The owner mirrors the synced value onto its sniper unit's health, and remote copies
            // mirror it onto their visual.
            SniperHealth.Current.GetTDUnit.GetHealth().CurrentHealth = health;
        }
        else
        {
            if(localVisual != null)
            {
                localVisual.GetHealth().CurrentHealth = health;
            }
        }
    }

    [Command]
    void CmdFire(int weaponType, Vector3 dir)
    {
        RpcClientBulletFired(weaponType, dir);
    }

    Vector3 lastDeltaOffset;

    void Update()
    {
        OnUnitChange(selectedVisualUnit);
        if (!isLocalPlayer)
        {
            if (localVisual != null)
            {
                // Syncs damage dealt to the visual. Example: visual health 70 and localHealth 100
                // give TakeDamage(30), which sets localHealth to 70, so the next frame sends
                // nothing.
                if(localVisual.GetHealth().IsDead)
                {
                    if(localHealth > 0)
                    {
                        TakeDamage(localHealth);
                    }
                }
                else if(localVisual.GetHealth().CurrentHealth != localHealth)
                {
                    TakeDamage(Mathf.RoundToInt(localHealth - localVisual.GetHealth().CurrentHealth));
                }
                localVisual.ExternalLookAt(transform.forward, true, true);
                if (localVisual.tdAnimation != null)
                {
                    localVisual.tdAnimation.aiming = true;
                    localVisual.tdAnimation.SetLookAtDirection(transform.forward);
                }
                if(localVisual.GetComponent<JETDUnitPlayerController>() != null && localVisual.GetComponent<JETDUnitPlayerController>().agent != null)
                {
                    localVisual.GetComponent<JETDUnitPlayerController>().agent.debugTarget = gameObject;
                }
    
                float dist       = Vector3.Distance(localVisual.transform.position, transform.position);
                 
                // Speed scales with lag distance, clamped to 3..20. Example: dist 1 gives 2,
                // raised to 3; dist 5 gives 10; dist 10 or more gives 20.
                localVisual.walkSpeed               = Mathf.Min(20, Mathf.Max(3, 20 * (dist/10)));
                localVisual.slowDownWhenTurning     = false;
                // Past 10 units the visual and its agent jump straight to the network position,
                // since a Lerp factor of 1 returns the target.
                if(dist > 10)
                {

                    Transform target    = localVisual.GetComponent<JETDUnitPlayerController>().agent.transform;
                    Vector3 targetPos  = Vector3.Lerp(localVisual.transform.position, transform.position, 1);
                    localVisual.transform.position = targetPos;
                    target.position = targetPos;

                    localVisual.UnitHasTeleported();
                }
            } 
            return;
        }

        // The lead grows at 5 units per second toward the scaled velocity but decays at 100 per
        // second when nearly still. With a 0.02 step, that is 0.1 per frame up versus 2 per frame
        // down.
        if (SniperHealth.Current.GetTDUnit.deltaFrameVelocity.magnitude > 0.1f)
        {
            lastDeltaOffset = Vector3.MoveTowards(lastDeltaOffset, SniperHealth.Current.GetTDUnit.deltaFrameVelocity * deltaFrameOffset, JETime.unscaledLimitedDeltaTime * 5f);
        }
        else
        {
            lastDeltaOffset = Vector3.MoveTowards(lastDeltaOffset, Vector3.zero, JETime.unscaledLimitedDeltaTime*100);
        }
        transform.position      = SniperHealth.Current.GetTDUnit.transform.position + lastDeltaOffset;
        // With a rifle, the rifle takes the mouse aim and the body takes the unit's facing.
        // Otherwise this object takes the mouse aim directly.
        if (rifle != null)
        {
            rifle.transform.rotation= SniperMouse.Singleton.transform.rotation;
            transform.rotation      = SniperHealth.Current.GetTDUnit.transform.rotation;
        }
        else
        {
            transform.rotation      = SniperMouse.Singleton.transform.rotation;
        }
        
    }
}
