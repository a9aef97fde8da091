using UnityEngine;

/// <summary>
/// Pauses the game's time and, unless told not to, its sound.
/// </summary>
public static class PauseManager
{
    /// <summary>
    /// withSound false leaves the sound as it is (a video ad plays its own).
    /// </summary>
    public static void setPause(bool pause, bool withSound = true)
    {
        Time.timeScale = pause ? 0f : 1f;
        if (!withSound)
        {
            return;
        }
        if (pause)
        {
            MasterAudio.MasterVolumeLevel = 0f;
            MasterAudio.PlaylistMasterVolume = 0f;
        }
        else
        {
            GameSingleton.AdjustSound();
        }
    }
}
