/*
 * Only holds the nested Bullet type, which carries one ray.
 */
using UnityEngine;

public class SniperTravelBullet
{
    public class Bullet
    {
        public Ray ray;
    }
}
