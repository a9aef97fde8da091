using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a ghost row: hides the row when its player (PlayerTopItem.addValue) is one of the
/// excluded ghosts of the remote config.
/// </summary>
public class CheckGhostPlayerToShow : MonoBehaviour
{
    public const string EXCLUDED_KEY = "excluded_ghosts";

    private static List<string> excluded = new List<string>();

    /// <summary>Reads the excluded ids again.</summary>
    public static void LoadExcluded()
    {
        excluded = WellalorConfig.GetStringList(EXCLUDED_KEY);
    }

    private void Start()
    {
        if (excluded.Contains(GetComponent<PlayerTopItem>().addValue))
            gameObject.SetActive(false);
    }
}
