using ObreDor.Constants;
using UnityEngine;

public static class HideIfLoginedToSocial
{
    /// <summary>Opens the tutorial: the race scene with no mission picked.</summary>
    public static void ShowTutorial()
    {
        Race.pickRaceMode = null;
        Application.LoadLevel(Scenes.RACE);
    }
}
