/*
 * Holds the scene's shared references, found through the static Singleton that Awake sets, and the
 * list of joined players, which GetPlayer searches and OnServerAddPlayer grows in join order.
 */
using System.Collections.Generic;
using UnityEngine;
using Path = JavelinAssets.Common.Path;

public class JENetworkManager : MonoBehaviour
{
    public static JENetworkManager Singleton;

    // The game's root object.
    public GameObject game;
    public Projectile fireProjectile;
    public List<Path> playerStartPaths = new List<Path>();
    public SniperTutorialLookAndFire forceLook;
    public List<JETDUnit> unitsToSelectFrom = new List<JETDUnit>();
    private List<JENetworkPlayerData> players = new List<JENetworkPlayerData>();

    void Awake()
    {
        Singleton = this;
    }

    public static void HideGame()
    {
        Singleton.game.SetActive(false);
    }

    public static void ShowGame()
    {
        Singleton.game.SetActive(true);
    }

    public static JENetworkPlayerData GetPlayer(int id)
    {
        // An id that no joined player has gives null.
        return Singleton.players.Find(p => p.initialPlayerID == id);
    }

    // On the server, a joining player's id, spawn at its path's start, and start.
    public void OnServerAddPlayer(JENetworkPlayerData player)
    {
        player.initialPlayerID = players.Count;
        // The id indexes the start paths, so each id needs its own path with at least two points.
        // Example: id 1 on (-5,0,5) to (-5,0,15) spawns at (-5,0,5) looking along (0,0,1).
        List<Vector3> points = playerStartPaths[player.initialPlayerID].points;
        player.initalRespawnPos = points[0];
        player.initialLookDir = (points[1] - points[0]).normalized;
        players.Add(player);
        player.Respawn();
        player.RpcStartPath(player.initialPlayerID);
        player.RpcShowGame();
    }
}
