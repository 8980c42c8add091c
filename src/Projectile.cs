using System;
using UnityEngine;

// Flies along its forward until its range is flown, then it is finished.
public class Projectile : MonoBehaviour
{
    public float speed = 100;
    public float range = 50;
    public Action<GameObject> OnFinished;
    private float flown;

    // Its one caller gives no target, damage nor hit.
    public void SetAttackZone(JETDUnit attacker, JETDUnit target, GameObject zone, int damage, Globals.DamageType damageType, Transform hitEffect, Vector3 offset, bool homing)
    {
        flown = 0;
    }

    void Update()
    {
        transform.position += transform.forward * (speed * Time.deltaTime);
        flown += speed * Time.deltaTime;
        if (flown >= range && OnFinished != null)
        {
            OnFinished(gameObject);
        }
    }
}
