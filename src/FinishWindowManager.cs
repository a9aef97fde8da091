/*
 * Drives the finish screen. A static instance lets the star animation call SetStar, which fills
 * one star sprite, spawns its effect, plays a sound and shakes the background. When a level-up GUI
 * is assigned, experience is shown once the stars finish. Each level-up event then plays a
 * level-up effect and shows that level's premium reward.
 */
using UnityEngine;

public class FinishWindowManager : MonoBehaviour
{
    public static FinishWindowManager instance;
    public UISprite[] stars;
    public Transform background;
    public AudioSource soundSource;
    public GameObject StarVfx;
    public GameObject LevelUpVfx;
    public LevelUpGUI LevelUpManager;

    void Awake()
    {
        // Set in Awake so child components can reach it from their Start; cleared in OnDestroy.
        instance = this;
        if (LevelUpManager != null)
        {
            LevelUpManager.levelUpEvent += LevelUpVFX;
        }
    }


    void Start()
    {
        // The stars show one a second, then the level bar moves to the experience now.
        SuccessFinishVisual visual = GetComponentInChildren<SuccessFinishVisual>();
        if (LevelUpManager != null)
        {
            visual.AnimationFinished += delegate { LevelUpManager.ShowExperience(); };
        }
        visual.StartAnimation();
    }

    void OnDestroy()
    {
        if (LevelUpManager != null)
        {
            LevelUpManager.levelUpEvent -= LevelUpVFX;
        }
        instance = null;
    }

    /// <summary>
    /// num is a zero-based index into stars; SuccessFinishVisual passes 0 first, then counts up.
    /// </summary>
    public void SetStar(int num)
    {
        stars[num].spriteName = "Star";
        Instantiate(StarVfx, stars[num].transform.position, Quaternion.identity);
        soundSource.Play();
        // ignoretimescale lets the shake play even when Time.timeScale is zero.
        iTween.ShakePosition(background.gameObject, iTween.Hash(
            "x", 0.03f,
            "y", 0.03f,
            "time", 0.2f,
            "ignoretimescale", true
        ));
    }

    private void LevelUpVFX(int level)
    {
        LevelUpVfx.SetActive(true);
        UserLevel l = LevelManager.Instance.GetLevel(level);
        // Only the premium reward is shown; the gold amount is passed as 0.
        GoldForLevelupAmount.Show(0, l.premiumReward, GoldForLevelupAmount.RewardType.LEVELUP);
    }

}
