/*
 * Gives static access to the view object; ResetRotation turns it to face +z.
 */
using UnityEngine;

// The player's view.
public class SniperMouse : MonoBehaviour
{
    public static SniperMouse Singleton;

    void Awake()
    {
        Singleton = this;
    }

    public static void ResetRotation()
    {
        Singleton.transform.rotation = Quaternion.identity;
    }
}
