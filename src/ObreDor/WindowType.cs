namespace ObreDor
{
    /// <summary>
    /// The windows Windows can show; each value indexes Windows.typesStrings, the window's prefab
    /// path under Resources, so both keep the same order.
    /// </summary>
    public enum WindowType
    {
        FinishGame,
        GamePause,
        GetBMWi8Window,
        GetDodgeWindow,
        NotEnoughMoney,
        NotEnoughMoneyOneButton,
        OkWindow,
        PlayerNameWindow,
        RewardsCalendar,
        RewardWindow,
        SelectMissionStory,
        SelectMissionWindow,
        StartBoostVideoAdWindow,
        VazHowtoGetWindow,
        VipWindow,
        WaitWindow,
        DailyRewardWindow
    }
}
