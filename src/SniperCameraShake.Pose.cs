using UnityEngine;

public partial class SniperCameraShake
{
    // The rest pose that a shake returns to.
    private Vector3 OriginalPos;
    private Quaternion OriginalRot;
}
