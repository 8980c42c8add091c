/*
 * Shakes the object's local transform with random offsets around a saved rest pose. Callers add an
 * instant kick with Shake or DoShake, queue a timed shake spread over frames, or register a
 * repeating instance with Create. Each frame Update feeds timed and repeating shakes into DoShake,
 * then applies and decays the summed intensity and restores the pose once it runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SniperCameraShake : MonoBehaviour
{
    public static SniperCameraShake Active = null;

    public class ContinousShakeInstance
    {
        public float deltaTime;
        public float currentTime;
        public float distanceShakeCycle;
        public float shakeStrength;
        public bool playing;
    }

    public class SimpleShake
    {
        public float shakeIntensity;
        public float time;
        public float shakePerTime;
        public SimpleShake(float t,float s)
        {
            // Spreads the total strength evenly over the duration, e.g. t = 0.5, s = 2 gives 4 per
            // second, about 2 in all; DoShake only builds one when time > 0.
            shakePerTime = s / t;
            time = t;
            shakeIntensity = s;
        }
    }

    private List<SimpleShake> shakeRequests = new List<SimpleShake>();
    private List<ContinousShakeInstance> shakeInstances = new List<ContinousShakeInstance>();

    private float ShakeDecay;
    private float ShakeIntensity;
    public bool Shaking;

    public float maxShake = 1f;

    void Start()
    {
        Active = this;
        Shaking = false;
    }

    public ContinousShakeInstance Create(float deltaTime, float cycleTime, float shakeStrength)
    {
        var instance = new ContinousShakeInstance();
        instance.shakeStrength = shakeStrength;
        // The threshold in Update makes kicks land every cycleTime seconds, e.g. deltaTime 0.2,
        // cycle 1: starting at 0.2, a kick fires at -0.8 after 1 s and resets to 0.2.
        instance.currentTime = instance.deltaTime = deltaTime;
        instance.distanceShakeCycle = cycleTime;
        instance.playing = true;

        shakeInstances.Add(instance);

        return instance;
    }

    void Update()
    {
        if (JEEnginePause.SystemPaused || Time.timeScale <= 0)
        {
            return;
        }

        for (int i = shakeInstances.Count - 1; i >= 0; i--)
        {
            var instance = shakeInstances[i];
            if (!instance.playing)
            {
                // A stopped instance stays in the list, but it is held at its start value, so
                // resuming waits a full cycle.
                instance.currentTime = instance.deltaTime;
            }
            else
            {
                instance.currentTime -= Time.deltaTime;
                if (instance.currentTime <= -(instance.distanceShakeCycle - instance.deltaTime))
                {
                    instance.currentTime += instance.distanceShakeCycle;
                    DoShake(0, instance.shakeStrength);
                }
            }
            
        }
        

        for (int i = shakeRequests.Count-1; i >= 0;i--)
        {
            shakeRequests[i].time -= Time.deltaTime;
            DoShake(0, shakeRequests[i].shakePerTime * Time.deltaTime);
            if (shakeRequests[i].time <= 0)
            {
                shakeRequests.RemoveAt(i);
            }
        }


        if (ShakeIntensity > 0)
        {
            // Amplitude is capped at half of maxShake even when kicks stack higher.
            var len = Mathf.Min(ShakeIntensity, maxShake * 0.5f);
            transform.localPosition = OriginalPos + Random.insideUnitSphere * len;
            transform.localRotation = new Quaternion(
                OriginalRot.x + Random.Range(-len, len) * .2f,
                OriginalRot.y + Random.Range(-len, len) * .2f,
                OriginalRot.z + Random.Range(-len, len) * .2f,
                OriginalRot.w + Random.Range(-len, len) * .2f);
            // ShakeDecay 0.01 times 100 drains 1 unit per second, so an intensity of 0.5 settles
            // in about half a second.
            ShakeIntensity -= ShakeDecay * 100 * Time.deltaTime;
        }
        else if (Shaking)
        {
            transform.localPosition = OriginalPos;
            transform.localRotation = OriginalRot;
            Shaking = false;
        }
    }


    public static void Shake(float time,float shakeIntensity)
    {
        if (Active != null)
        {
            Active.DoShake(time, shakeIntensity);
        }
    }

    public void DoShake(float time, float shakeIntensity)
    {
        if (SniperScope.instance != null)
        {
            if (SniperScope.instance.IsFollowingBullet)
            {
                return;
            }
        }

        if (time > 0)
        {
            shakeRequests.Add(new SimpleShake(time, shakeIntensity));
            return;
        }
        // Saves the rest pose only when no shake is running, so a stacked kick never records a
        // shaken pose as rest.
        if (!Shaking)
        {
            OriginalPos = this.transform.localPosition;
            OriginalRot = this.transform.localRotation;
        }

        ShakeIntensity += shakeIntensity;

        
        ShakeDecay = 0.01f;
        Shaking = true;
    }
}
