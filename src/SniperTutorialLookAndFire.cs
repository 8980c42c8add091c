/*
 * Each frame while active, steers the view from its facing at enable toward trackObject, and
 * raises detectedTargetInSight once the time is up; SniperMouse.Singleton must exist.
 */
using System;
using UnityEngine;

// While active, turns the view onto trackObject within TimeToReachTarget, then tells so.
public class SniperTutorialLookAndFire : MonoBehaviour
{
    public GameObject trackObject;
    public float TimeToReachTarget = 1;

    public event Action<SniperTutorialLookAndFire> detectedTargetInSight;

    private Vector3 startLook;
    private float lookTime;

    void OnEnable()
    {
        startLook = SniperMouse.Singleton.transform.forward;
        lookTime = 0;
    }

    void Update()
    {
        Transform view = SniperMouse.Singleton.transform;
        lookTime += Time.deltaTime;
        // t = lookTime / TimeToReachTarget, clamped to 1; with the default 1 s and 0.02 s frames,
        // the view arrives after about 50 frames and the event fires on every frame from then on.
        view.rotation = Quaternion.LookRotation(Vector3.Lerp(startLook, (trackObject.transform.position - view.position).normalized, lookTime / TimeToReachTarget));
        if (lookTime >= TimeToReachTarget && detectedTargetInSight != null)
        {
            detectedTargetInSight(this);
        }
    }
}
