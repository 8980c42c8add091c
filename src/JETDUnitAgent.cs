using UnityEngine;

// The unit's path-finding agent, riding on the unit.
public class JETDUnitAgent : MonoBehaviour
{
    public GameObject debugTarget;
}
