/*
 * Holds one tuning factor, 1 by default, and does nothing else.
 */
using UnityEngine;

public class JETDUnitHumanMotion : MonoBehaviour
{
    public float backwardsFactor = 1;
}
