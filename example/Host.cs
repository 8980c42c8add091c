// The host's part, which Unity plays: the scene, players joining, frames and SyncVar hooks.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using JavelinAssets.Common;

public static class Host
{
    /// <summary>
    /// Objects that Frame has already sent Start to, so that Start reaches each object only once.
    /// </summary>
    static HashSet<GameObject> started = new HashSet<GameObject>();
    /// <summary>
    /// The last value of each public field of each object's first NetworkBehaviour, keyed by
    /// instance and field; Frame compares against it to spot changes.
    /// </summary>
    static Dictionary<(object, FieldInfo), object> synced = new Dictionary<(object, FieldInfo), object>();

    /// <summary>
    /// Resets all static state first, so each scene starts empty. The manager is added first
    /// because its Awake sets JENetworkManager.Singleton, which Join uses.
    /// </summary>
    public static void LoadScene()
    {
        GameObject.live.Clear();
        started.Clear();
        synced.Clear();
        Time.timeScale = 1;
        JEEnginePause.SystemPaused = false;
        var manager = new GameObject().AddComponent<JENetworkManager>();
        manager.game = new GameObject();
        Unit().AddComponent<SniperHealth>();
        var view = new GameObject();
        view.AddComponent<SniperMouse>();
        view.AddComponent<SniperScope>();
        new GameObject().AddComponent<SniperCameraShake>();
        manager.forceLook = new GameObject().AddComponent<SniperTutorialLookAndFire>();
        manager.forceLook.gameObject.SetActive(false);
        // One start path per player id: x = 5 for id 0 and x = -5 for id 1, each running from z =
        // 5 to z = 15.
        foreach (var x in new[] { 5, -5 })
        {
            var path = new GameObject().AddComponent<Path>();
            path.points.Add(new Vector3(x, 0, 5));
            path.points.Add(new Vector3(x, 0, 15));
            manager.playerStartPaths.Add(path);
        }
        var prefab = Unit();
        prefab.SetActive(false);
        manager.unitsToSelectFrom.Add(prefab.GetComponent<JETDUnit>());
        manager.fireProjectile = new GameObject().AddComponent<Projectile>();
        manager.fireProjectile.gameObject.SetActive(false);
    }

    static GameObject Unit()
    {
        var unit = new GameObject();
        var tdUnit = unit.AddComponent<JETDUnit>();
        tdUnit.tdAnimation = unit.AddComponent<JETDUnitAnimation>();
        tdUnit.motionController = unit.AddComponent<JETDUnitHumanMotion>();
        unit.AddComponent<JETDUnitHealth>();
        unit.AddComponent<JETDUnitPlayerController>().agent = unit.AddComponent<JETDUnitAgent>();
        return unit;
    }

    public static JENetworkPlayerData Join(bool local)
    {
        var player = new GameObject().AddComponent<JENetworkPlayerData>();
        player.isServer = true;
        player.isLocalPlayer = local;
        // A local player runs OnStartLocalPlayer before the server adds it, so the add's
        // RpcShowGame comes after anything hidden there.
        if (local)
        {
            player.OnStartLocalPlayer();
        }
        // Ids follow join order and there are two start paths, so a scene takes at most two
        // players.
        JENetworkManager.Singleton.OnServerAddPlayer(player);
        return player;
    }

    public static void Frame(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            // Scaled time follows timeScale, so timeScale 0 gives frames whose deltaTime is 0.
            Time.unscaledDeltaTime = 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            // The Add inside the filter marks each object as it is picked, so an inactive object
            // is started on its first active frame.
            GameObject.live.FindAll(go => go.activeSelf && started.Add(go)).ForEach(go => go.SendMessage("Start"));
            GameObject.live.FindAll(go => go.activeSelf).ForEach(go => go.SendMessage("Update"));
            // Runs after all Updates and covers every live object, active or not.
            foreach (var behaviour in GameObject.live.ConvertAll(go => go.GetComponent<NetworkBehaviour>()).FindAll(b => b != null))
            {
                foreach (var field in behaviour.GetType().GetFields())
                {
                    var sync = field.GetCustomAttribute<SyncVarAttribute>();
                    var value = field.GetValue(behaviour);
                    // A hook fires only against a value recorded on an earlier frame, so the first
                    // value seen never fires it. Example: 100 recorded, then set to 70 during the
                    // next frame, gives hook(70) at that frame's end.
                    if (sync != null && synced.TryGetValue((behaviour, field), out var last) && !Equals(last, value))
                    {
                        // Only non-public instance methods are searched, so the hook must not be
                        // public.
                        behaviour.GetType().GetMethod(sync.hook, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(behaviour, new[] { value });
                    }
                    synced[(behaviour, field)] = value;
                }
            }
        }
    }

    public static void Main()
    {
        LoadScene();
        var players = new[] { Join(true), Join(false) };
        Frame(50);
        foreach (var player in players)
        {
            Console.WriteLine($"player {player.initialPlayerID} at {player.transform.position}, facing {player.transform.forward}, health {player.currentHealth}");
        }
        Console.WriteLine($"remote visual at {players[1].localVisual.transform.position}, health {players[1].localVisual.GetHealth().CurrentHealth}");
        Console.WriteLine($"game shown: {JENetworkManager.Singleton.game.activeSelf}");
    }
}
