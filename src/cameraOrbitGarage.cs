using UnityEngine;

/// <summary>
/// The garage camera: keeps distance from the target along its view; the zoom tweens distance.
/// </summary>
public class cameraOrbitGarage : MonoBehaviour
{
    public Transform target;
    public float distance = 23f;

    private void LateUpdate()
    {
        if (target != null)
            transform.position = target.position - transform.forward * distance;
    }
}
