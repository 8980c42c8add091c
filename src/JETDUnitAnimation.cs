using UnityEngine;

// The unit's animation state, which a renderer would show.
public class JETDUnitAnimation : MonoBehaviour
{
    public bool aiming;
    public string action;
    public float actionSpeed;
    public Vector3 lookAtDirection;

    public void PlayAction(string action, float speed)
    {
        this.action = action;
        actionSpeed = speed;
    }

    public void SetLookAtDirection(Vector3 direction)
    {
        lookAtDirection = direction;
    }
}
