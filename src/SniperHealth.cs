/*
 * Each Awake makes its own object Current, so the newest one wins; Respawn refills the unit's
 * health to its maximum before raising the respawn event.
 */
using System;
using UnityEngine;

// The local player's own unit.
public class SniperHealth : MonoBehaviour
{
    public static SniperHealth Current;

    public Action respawnTriggeredEvent;

    public JETDUnit GetTDUnit
    {
        get { return GetComponent<JETDUnit>(); }
    }

    void Awake()
    {
        Current = this;
    }

    public void Respawn()
    {
        GetTDUnit.GetHealth().CurrentHealth = GetTDUnit.GetHealth().maxHealth;
        if (respawnTriggeredEvent != null)
        {
            respawnTriggeredEvent();
        }
    }
}
