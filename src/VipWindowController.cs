/*
 * Counts races in a static field and decides whether to open the VIP window for a player who has
 * never paid; showing it resets the count and draws a new threshold.
 */
using ObreDor;
using UnityEngine;

public class VipWindowController : MonoBehaviour
{
	public static int racesCount;
	private static int nextRaceCount = 10;

	public static void TryToShow()
	{
		bool show = !DataModel.PlayerInfo.PaidOnce && racesCount >= nextRaceCount;
		show = false;

		if (show)
		{
			Windows.Show(WindowType.VipWindow, false);
            GameAnalyticsEvents.ShowVip();
			GenerateNextCount();
		}
	}

	public static void GenerateNextCount()
	{
		racesCount = 0;
		// Random.Range with ints excludes the upper bound, so this adds 2, 3 or 4 and the
		// threshold becomes 5, 6 or 7.
		nextRaceCount = 3 + Random.Range(2, 5);
	}

	#region Monobehaviour
	private void Start()
	{
		TryToShow();
	}
	#endregion
}
