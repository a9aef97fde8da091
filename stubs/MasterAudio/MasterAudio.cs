// Stand-in for Master Audio (Dark Tonic): the two master volume levels.
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    public static float MasterVolumeLevel { get; set; } = 1f;

    public static float PlaylistMasterVolume { get; set; } = 1f;
}
