/*
 * Holds a unit's settings and sub-component references, turns it on request, and in each Update
 * derives its per-second velocity from the move since the previous Update or Start.
 */
using UnityEngine;

public class JETDUnit : MonoBehaviour
{
    public class AttackSystem
    {
        public string fire = "Fire";
    }

    public AttackSystem attackSystem = new AttackSystem();
    public JETDUnitAnimation tdAnimation;
    public Component motionController;
    public float SlowFactor = 1;
    public float walkSpeed = 3;
    public bool slowDownWhenTurning = true;

    // The velocity from the last frame's move.
    public Vector3 deltaFrameVelocity;
    private Vector3 lastPosition;

    public JETDUnitHealth GetHealth()
    {
        return GetComponent<JETDUnitHealth>();
    }

    public void ExternalLookAt(Vector3 direction, bool instant, bool keepAiming)
    {
        transform.rotation = Quaternion.LookRotation(direction);
    }

    // Forgets the old position, so that a jump is no speed.
    public void UnitHasTeleported()
    {
        lastPosition = transform.position;
    }

    void Start()
    {
        UnitHasTeleported();
    }

    void Update()
    {
        if (Time.deltaTime > 0)
        {
            // Example: a 0.1 move in a 0.02 s frame gives 5 per second; while deltaTime is 0, the
            // last velocity is kept.
            deltaFrameVelocity = (transform.position - lastPosition) * (1 / Time.deltaTime);
        }
        UnitHasTeleported();
    }
}
