/*
 * Drives the whole scene through Host: each test rebuilds it with LoadScene, joins players or
 * calls component methods directly, steps 0.02 s frames, and checks poses, health, events and
 * visibility. Camera and JoinBoth are the two usual setups.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// An arbitrary pose away from every spawn; spawn0 and spawn1 are the first points of the start
    /// paths for ids 0 and 1.
    /// </summary>
    static readonly Vector3 rest = new Vector3(1, 2, 3);
    static readonly Vector3 spawn0 = new Vector3(5, 0, 5), spawn1 = new Vector3(-5, 0, 5), right = new Vector3(1, 0, 0);

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f);
    }

    static Transform Camera()
    {
        Host.LoadScene();
        Host.Frame();
        return SniperCameraShake.Active.transform;
    }

    static JENetworkPlayerData JoinBoth()
    {
        Host.LoadScene();
        Host.Join(true);
        // Local first, so it is id 0 at spawn0 and the remote is id 1 at spawn1.
        var remote = Host.Join(false);
        Host.Frame();
        return remote;
    }

    [Fact]
    public void ShakeAtOnceJittersDecaysAndRestores()
    {
        var camera = Camera();
        SniperCameraShake.Shake(0, 0.4f);
        Host.Frame();
        // After one 0.02 s frame, the offset is nonzero but within the 0.4 magnitude; 30 more
        // frames (0.6 s) must put the pose back exactly at rest.
        Assert.InRange(camera.position.magnitude, 1e-6f, 0.4f);
        Host.Frame(30);
        Assert.Equal(Vector3.zero, camera.position);
        Assert.Equal(Quaternion.identity, camera.rotation);
    }

    [Fact]
    public void ShakeOverTimeIsSpreadOverIt()
    {
        var camera = Camera();
        SniperCameraShake.Shake(0.5f, 1);
        Host.Frame();
        // Spread over 0.5 s, the first frame's offset stays within 0.04; 80 frames (1.6 s) must
        // end the shake exactly at rest.
        Assert.InRange(camera.position.magnitude, 1e-6f, 0.04f);
        Host.Frame(80);
        Assert.Equal(Vector3.zero, camera.position);
    }

    [Fact]
    public void ContinuousShakeOnceACycleAndRewindsWhenStopped()
    {
        Camera();
        var shaker = SniperCameraShake.Active;
        var shake = shaker.Create(0.1f, 0.5f, 0.1f);
        int shakes = 0;
        // Plays for 110 frames (2.2 s), then 50 more stopped; a start is counted on each frame
        // where Shaking turns from false to true.
        for (int i = 0; i < 160; i++)
        {
            shake.playing = i < 110;
            bool wasShaking = shaker.Shaking;
            Host.Frame();
            shakes += !wasShaking && shaker.Shaking ? 1 : 0;
        }
        Assert.Equal(4, shakes);
        Assert.Equal(shake.deltaTime, shake.currentTime);
    }

    [Fact]
    public void NoShakeWhilePausedStoppedOrFollowingABullet()
    {
        var camera = Camera();
        SniperScope.instance.IsFollowingBullet = true;
        SniperCameraShake.Shake(0, 1);
        Assert.False(SniperCameraShake.Active.Shaking);
        SniperScope.instance.IsFollowingBullet = false;
        SniperCameraShake.Shake(0, 1);
        JEEnginePause.SystemPaused = true;
        Host.Frame();
        JEEnginePause.SystemPaused = false;
        // timeScale 0 makes the host's deltaTime 0, so this frame, like the paused one, must leave
        // the camera unmoved.
        Time.timeScale = 0;
        Host.Frame();
        Assert.Equal(Vector3.zero, camera.position);
        Time.timeScale = 1;
        Host.Frame();
        Assert.NotEqual(Vector3.zero, camera.position);
    }

    [Fact]
    public void LocalPlayerStartHidesGameAndHooksScopeAndRespawn()
    {
        Host.LoadScene();
        // Built without Join, so OnServerAddPlayer never runs and only OnStartLocalPlayer acts.
        var player = new GameObject().AddComponent<JENetworkPlayerData>();
        player.isServer = player.isLocalPlayer = true;
        player.initalRespawnPos = rest;
        player.OnStartLocalPlayer();
        Assert.False(JENetworkManager.Singleton.game.activeSelf);
        // A field-like event keeps its delegate in a private field of the same name, and a
        // multicast delegate's Target is its last handler's, so the player must be the last
        // subscriber.
        var fire = (Delegate)typeof(SniperScope).GetField("FireBulletEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SniperScope.instance);
        Assert.Same(player, fire.Target);
        SniperHealth.Current.Respawn();
        Assert.Equal(rest, SniperHealth.Current.GetTDUnit.transform.position);
    }

    [Fact]
    public void JoiningPlayerGetsIdSpawnRespawnStartPathAndGame()
    {
        var remote = JoinBoth();
        Assert.Same(remote, JENetworkManager.GetPlayer(1));
        Assert.Equal(spawn1, remote.transform.position);
        // (0,0,1) is the normalized step from (-5,0,5) to (-5,0,15) on id 1's path.
        Assert.Equal(new Vector3(0, 0, 1), remote.transform.forward);
        Assert.Equal(spawn0, SniperHealth.Current.GetTDUnit.transform.position);
        Assert.True(JENetworkManager.Singleton.game.activeSelf);
    }

    [Fact]
    public void RpcHideAndShowGame()
    {
        var remote = JoinBoth();
        remote.RpcHideGame();
        Assert.False(JENetworkManager.Singleton.game.activeSelf);
        remote.RpcShowGame();
        Assert.True(JENetworkManager.Singleton.game.activeSelf);
    }

    [Fact]
    public void StartPathResetsViewRestartsPathAndForcesLookOntoIt()
    {
        Host.LoadScene();
        var view = SniperMouse.Singleton.transform;
        view.rotation = Quaternion.LookRotation(right);
        var path = JENetworkManager.Singleton.playerStartPaths[0].transform;
        path.position = rest;
        Host.Join(true);
        Assert.Equal(Quaternion.identity, view.rotation);
        Assert.Equal(spawn0, path.position);
        // 26 frames (0.52 s), by which the forced look must have ended, leaving the view at the
        // origin facing the moving path.
        Host.Frame(26);
        Assert.False(JENetworkManager.Singleton.forceLook.gameObject.activeSelf);
        Near(path.position.normalized, view.forward);
    }

    [Fact]
    public void FireOnAnotherCopyPlaysActionAndSendsPooledProjectile()
    {
        var remote = JoinBoth();
        Predicate<GameObject> flying = o => o.activeSelf && o.GetComponent<Projectile>() != null;
        SniperScope.instance.Fire(new GameObject().AddComponent<SniperWeapon>());
        // The host's own scope fire sends no projectile; only the remote's RpcClientBulletFired
        // does.
        Assert.Null(GameObject.live.Find(flying));
        remote.RpcClientBulletFired(0, right);
        Assert.Equal("Fire", remote.localVisual.tdAnimation.action);
        var projectile = GameObject.live.Find(flying);
        Host.Frame();
        // 1.7 matches the default headHeight, and 2 is one 0.02 s frame at the projectile's speed
        // of 100 along right.
        Near(spawn1 + new Vector3(2, 1.7f, 0), projectile.transform.position);
        Host.Frame(30);
        // 31 frames fly 62, past the range of 50, so the copy is freed, and the next shot must
        // reuse that same copy.
        Assert.False(projectile.activeSelf);
        remote.RpcClientBulletFired(0, right);
        Assert.True(projectile.activeSelf);
    }

    [Fact]
    public void DamageOnAPureClientReachesServerVisualAndLocalUnit()
    {
        var remote = JoinBoth();
        // Pure clients that never joined, so isServer stays false; one keeps the default id 0 and
        // the other gets id 1.
        var clientOfLocal = new GameObject().AddComponent<JENetworkPlayerData>();
        var clientOfRemote = new GameObject().AddComponent<JENetworkPlayerData>();
        clientOfRemote.initialPlayerID = 1;
        Host.Frame();
        clientOfLocal.localVisual.GetHealth().CurrentHealth = 80;
        clientOfRemote.localVisual.GetHealth().CurrentHealth = 70;
        Host.Frame();
        Assert.Equal(70, remote.currentHealth);
        Assert.Equal(70, remote.localVisual.GetHealth().CurrentHealth);
        Assert.Equal(80, SniperHealth.Current.GetTDUnit.GetHealth().CurrentHealth);
        int deaths = 0;
        remote.playerDiedEvent = player => deaths += player == remote ? 1 : 0;
        clientOfRemote.localVisual.GetHealth().CurrentHealth = 0;
        // Three frames at 0 health must report the death once, not once per frame.
        Host.Frame(3);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void RespawnGoesThroughTheServerToTheSpawn()
    {
        var remote = JoinBoth();
        var local = JENetworkPlayerData.localPlayer;
        var unit = SniperHealth.Current.GetTDUnit;
        unit.transform.position = rest;
        // SniperHealth.Respawn must go to the local player's spawn, spawn0, and not stay where the
        // unit stood.
        SniperHealth.Current.Respawn();
        Assert.Equal(spawn0, unit.transform.position);
        unit.GetHealth().CurrentHealth = 0;
        local.Respawn();
        Assert.Equal(100, unit.GetHealth().CurrentHealth);
        remote.localVisual.transform.position = rest;
        remote.Respawn();
        Assert.Equal(spawn1, remote.localVisual.transform.position);
        JENetworkPlayerData requested = null;
        // Once requestRespawnEvent has a handler, SniperHealth.Respawn must raise it with the
        // local player.
        local.requestRespawnEvent = player => requested = player;
        SniperHealth.Current.Respawn();
        Assert.Same(local, requested);
    }

    [Fact]
    public void RemoteVisualFollowsLooksAndAimsAlongThePlayer()
    {
        var remote = JoinBoth();
        var visual = remote.localVisual;
        remote.transform.position = new Vector3(-5, 0, 10);
        remote.transform.rotation = Quaternion.LookRotation(right);
        Host.Frame();
        Assert.Equal(10, visual.walkSpeed);
        // One 0.02 s frame at walkSpeed 10 steps the visual 0.2 from (-5,0,5) toward (-5,0,10).
        Near(new Vector3(-5, 0, 5.2f), visual.transform.position);
        Near(right, visual.transform.forward);
        Assert.True(visual.tdAnimation.aiming);
        // A jump of 35 must snap the visual there with no velocity.
        remote.transform.position = new Vector3(30, 0, 10);
        Host.Frame();
        Assert.Equal(remote.transform.position, visual.transform.position);
        Assert.Equal(Vector3.zero, visual.deltaFrameVelocity);
        var units = JENetworkManager.Singleton.unitsToSelectFrom;
        // Copied from the inactive prefab; selecting the copy must give the visual its SlowFactor
        // of 2 within two frames.
        units.Add(UnityEngine.Object.Instantiate(units[0].gameObject, rest, Quaternion.identity).GetComponent<JETDUnit>());
        units[1].SlowFactor = 2;
        remote.selectedVisualUnit = 1;
        Host.Frame(2);
        Assert.Equal(2, remote.localVisual.SlowFactor);
    }

    [Fact]
    public void LocalPlayerFollowsItsUnitWithLeadAndTurnsWithView()
    {
        Host.LoadScene();
        var local = Host.Join(true);
        var unit = SniperHealth.Current.GetTDUnit.transform;
        for (int i = 0; i < 30; i++)
        {
            unit.position += new Vector3(0.1f, 0, 0);
            Host.Frame();
        }
        // 0.1 per 0.02 s frame is 5 units per second, and the player must sit 1.25 ahead of the
        // unit along that motion.
        Near(unit.position + new Vector3(1.25f, 0, 0), local.transform.position);
        var view = SniperMouse.Singleton.transform;
        view.rotation = Quaternion.LookRotation(new Vector3(0, 1, 1));
        Host.Frame();
        Assert.Equal(unit.position, local.transform.position);
        Assert.Equal(view.rotation, local.transform.rotation);
        local.rifle = new GameObject();
        unit.rotation = Quaternion.LookRotation(right);
        Host.Frame();
        // Once a rifle is set, the rifle takes the view's rotation and the player takes the
        // unit's.
        Assert.Equal(view.rotation, local.rifle.transform.rotation);
        Assert.Equal(unit.rotation, local.transform.rotation);
    }
}
