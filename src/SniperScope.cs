/*
 * On Fire, builds a bullet whose ray starts at the scope's position along its forward, then passes
 * it with the weapon to the FireBulletEvent subscribers, if any.
 */
using System;
using UnityEngine;

public class SniperScope : MonoBehaviour
{
    public static SniperScope instance;

    public bool IsFollowingBullet;

    public event Action<SniperTravelBullet.Bullet, SniperWeapon> FireBulletEvent;

    void Awake()
    {
        instance = this;
    }

    public void Fire(SniperWeapon weapon)
    {
        var bullet = new SniperTravelBullet.Bullet { ray = new Ray { origin = transform.position, direction = transform.forward } };
        if (FireBulletEvent != null)
        {
            FireBulletEvent(bullet, weapon);
        }
    }
}
