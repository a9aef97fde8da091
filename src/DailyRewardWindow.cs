/*
 * Applies the current daily reward when the window starts. It adds gold, and on every dayInWeek-th
 * combo day it either shows a police sprite or pays premium gold, depending on police car
 * ownership. An item reward is loaded asynchronously; once it is added,
 * CalendarRewardWindow.isNewCar is set, and that window reads the flag.
 */
using UnityEngine;

public class DailyRewardWindow : MonoBehaviour
{
    #region Private Variales

    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UISprite policeTexture;
    [SerializeField]
    private string[] textures;

    [SerializeField]
    private UILabel premiumGoldLabel;
    [SerializeField]
    private GameObject premiumGameObject;

    #endregion

    // Use this for initialization
    private void Start()
    {
        var dailyRewards = DailyRewards.Instance;
        if (dailyRewards == null)
        {
            return;
        }

        var rewardItemInfo = dailyRewards.GetReward();
        var isPoliceCarInInventory = DataModel.Inventory.IsCarInInventory("CarPolice");
        
        if (rewardItemInfo.goldReward > 0)
        {
            goldLabel.text = rewardItemInfo.goldReward.ToString();
        }

        goldLabel.gameObject.SetActive(rewardItemInfo.goldReward > 0);

        var playerInfo = DataModel.PlayerInfo;
        // Gold is credited as soon as Start runs, even when its label is hidden for a zero reward.
        playerInfo.Gold += (int)rewardItemInfo.goldReward;

        // With dayInWeek 7, combo counts 7 and 14 are police days.
        bool isPoliceDay = dailyRewards.LoginComboCount % dailyRewards.dayInWeek == 0;

        policeTexture.gameObject.SetActive(isPoliceDay && !isPoliceCarInInventory);
        if (isPoliceDay && !isPoliceCarInInventory)
        {
            // Combo 14 with dayInWeek 7 picks textures[1], so textures needs one entry per week
            // reached.
            policeTexture.spriteName = textures[dailyRewards.LoginComboCount / dailyRewards.dayInWeek - 1];
            GameAnalyticsEvents.ReportCalendar(dailyRewards.LoginComboCount);
        }

        if (isPoliceDay && isPoliceCarInInventory)
        {
            playerInfo.PremiumGold += (int)rewardItemInfo.premiumReward;
            premiumGoldLabel.text = rewardItemInfo.premiumReward.ToString();
            premiumGameObject.SetActive(true);
        }

        // Owners of the police car get no item reward, and the load callback ignores a missing
        // view or item.
        if (string.IsNullOrEmpty(rewardItemInfo.itemReward) || isPoliceCarInInventory)
        {
            return;
        }

        AssetsLoader.Load<BuyableItemView>(rewardItemInfo.itemReward, (view) =>
        {
            if (view == null || view.BuyableItem == null)
            {
                return;
            }

            DataModel.Inventory.AddItem(view.BuyableItem);
            CalendarRewardWindow.isNewCar = true;
        });
    }
}
