using UnityEngine;

public partial class JENetworkPlayerData
{
    public Vector3 initalRespawnPos;
    public Vector3 initialLookDir;

    // The third-person rifle, where the player has one.
    public GameObject rifle;
}
