/*
 * Offers a rewarded video for free gold. The button hides itself at start when no video can be
 * shown. Only a fully watched video pays the reward.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;


public class ButtonFreeStuff : MonoBehaviour 
{
    private void Start()
    {
        if (VideoManager.CanShowVideo() == false)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
        VideoManager.ShowVideo(result =>
        {
            // Skipped or failed results give nothing. Finished logs an analytics event and adds
            // 500 gold.
            if (result == ShowResult.Finished)
            {
                GameAnalyticsEvents.VideoForFreeCash();
                DataModel.PlayerInfo.Gold += 500;
            }
        });
    }
}
