/*
 * Sends an analytics event named by reportKey, with no attributes, when OnClick runs.
 */
using UnityEngine;

public class GameAnalyticsReportButton : MonoBehaviour 
{
	public string reportKey;

	public void OnClick () 
	{
		GameAnalyticsEvents.Report(reportKey);
	}
}
