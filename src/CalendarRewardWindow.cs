/*
 * Fills each calendar view from DailyRewards at start: the gold cost, the achieved mark for days
 * inside the login combo, and a premium amount on police days when the player owns the police car.
 */
using UnityEngine;

public class CalendarRewardWindow : MonoBehaviour {
    public static bool isNewCar = false;

    public CalendarRewardView[] views;

    // Use this for initialization
    void Start()
    {
        var dailyRewards = DailyRewards.Instance.dailyRewards;
        var comboCount = DailyRewards.Instance.LoginComboCount;
        var dayInWeek = DailyRewards.Instance.dayInWeek;
        var hasPoliceCar = DataModel.Inventory.IsCarInInventory("CarPolice");
        for (var i = 0; i < views.Length; i++)
        {
            views[i].SetCost((int)dailyRewards[i].goldReward);
            views[i].SetEnabled(i < comboCount);
            // With dayInWeek 7 this matches i = 6 and 13, the 7th and 14th views, and is skipped
            // once isNewCar is set.
            if ((i + 1) % dayInWeek == 0 && hasPoliceCar && !isNewCar)
                views[i].SetGold((int)dailyRewards[i].premiumReward);
        }
    }
}
