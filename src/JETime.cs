using UnityEngine;

public static class JETime
{
    // The unscaled frame time, capped so that a stall is no jump.
    public static float unscaledLimitedDeltaTime
    {
        get { return Mathf.Min(Time.unscaledDeltaTime, 0.1f); }
    }
}
