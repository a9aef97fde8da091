using UnityEngine;

/// <summary>
/// Holds the finish-flag camera, off until Activate.
/// </summary>
public class FinishCameraEnabler : MonoBehaviour
{
    public static FinishCameraEnabler Instance { get; private set; }

    public Camera finishCamera;

    private void Awake()
    {
        Instance = this;
    }

    public void Activate()
    {
        finishCamera.enabled = true;
    }
}
