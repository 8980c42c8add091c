using UnityEngine;

public class JETDUnitHealth : MonoBehaviour
{
    public int maxHealth = 100;
    public float CurrentHealth = 100;
    public float headHeight = 1.7f;
    private Transform head;

    public bool IsDead
    {
        get { return CurrentHealth <= 0; }
    }

    public void SetNewMaxHealth(int health)
    {
        maxHealth = health;
    }

    // Where a hit of that type lands; the head is an object put on the unit when asked for.
    public Transform GetDamageTypeLocation(Globals.DamageType type)
    {
        if (type != Globals.DamageType.Headshot)
        {
            return transform;
        }
        head = head ?? new GameObject().transform;
        head.position = transform.position + new Vector3(0, headHeight, 0);
        return head;
    }
}
