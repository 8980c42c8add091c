using UnityEngine;

// The unit's path-finding agent, riding on the unit; its controller walks it after debugTarget.
public class JETDUnitAgent : MonoBehaviour
{
    public GameObject debugTarget;
}
