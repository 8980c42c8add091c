/*
 * Each frame, walks the unit straight toward its agent's debug target, if one is set, at walkSpeed
 * units per second.
 */
using UnityEngine;

public class JETDUnitPlayerController : MonoBehaviour
{
    public JETDUnitAgent agent;

    void Update()
    {
        if (agent.debugTarget != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, agent.debugTarget.transform.position, GetComponent<JETDUnit>().walkSpeed * Time.deltaTime);
        }
    }
}
