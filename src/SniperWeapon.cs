/*
 * Marks a weapon and its type, of which Rifle is the only one.
 */
using UnityEngine;

public class SniperWeapon : MonoBehaviour
{
    public enum WeaponType { Rifle }

    public WeaponType weaponType;
}
