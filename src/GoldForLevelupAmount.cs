using UnityEngine;

/// <summary>
/// The reward popup: shows the gold and premium a level-up or a mission gave.
/// </summary>
public class GoldForLevelupAmount : MonoBehaviour
{
    public enum RewardType
    {
        LEVELUP,
        MISSION_REWARD
    }

    private static GoldForLevelupAmount instance;

    public GameObject root;
    public UILabel goldLabel;
    public UILabel premiumLabel;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A level-up reward is credited here, since its caller only announces it; a mission reward
    /// was already paid by its caller. The popup shows when one is in the scene.
    /// </summary>
    public static void Show(int gold, int premium, RewardType type)
    {
        if (type == RewardType.LEVELUP)
        {
            DataModel.PlayerInfo.Gold += gold;
            DataModel.PlayerInfo.PremiumGold += premium;
        }
        if (instance == null)
            return;
        instance.goldLabel.text = gold.ToString();
        instance.premiumLabel.text = premium.ToString();
        instance.root.SetActive(true);
    }
}
