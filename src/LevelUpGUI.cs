using UnityEngine;
using Holoville.HOTween;

public class LevelUpGUI : MonoBehaviour
{
	public UILabel label;

	public UISlider slider;
	public bool useOnStartInitialize;

	private float tweenTime = 1.5f;

	public event System.Action<int> levelUpEvent;

	public static LevelUpGUI instance;

	private int newlevel, drawnLevel;
	private float newLevelXP,ownedXP,newNextLevelXP;

	Tweener tween;

	/// <summary>
	/// Refreshed from player data on every enable; instance points at the last enabled one and is
	/// cleared on disable.
	/// </summary>
	void OnEnable()
	{
		instance = this;

		PlayerInfo info = DataModel.PlayerInfo;
		LevelManager levelManager = LevelManager.Instance;

		UserLevel thisLevel = levelManager.GetLevel(info.Level - 1);
		UserLevel nextLevel = levelManager.GetLevel(info.Level);

		SetLevel(info.Level, thisLevel.exp, info.Exp, nextLevel.exp);
		drawnLevel = info.Level;
	}

	/// <summary>
	/// Moves the bar to the player's experience now, through the level-up when the level rose since
	/// the bar was drawn.
	/// </summary>
	public void ShowExperience()
	{
		PlayerInfo info = DataModel.PlayerInfo;
		LevelManager levelManager = LevelManager.Instance;
		SetLevel(info.Level, levelManager.GetLevel(info.Level - 1).exp, info.Exp, levelManager.GetLevel(info.Level).exp, info.Level > drawnLevel, true);
		drawnLevel = info.Level;
	}

	void Start()
	{
	}

	[ContextMenu("SetTestXP")]
	public void SetTestXP()
	{
		SetLevel(3, 150, 187, 210, true, true);
	}

	void OnDisable()
	{
		instance = null;
	}

	public void SetLevel(int level, float thisLevelXP, float currentXP, float nextLevelXP, bool levelup = false, bool animate = false)
	{

		if( ! animate )
		{
			label.text = "Level " + level;
			slider.value = GameSystem.mapRange( thisLevelXP, nextLevelXP, 0, 1, currentXP );
		}
		else
		{
			if(!levelup)
			{
				float progress;

				progress = GameSystem.mapRange( thisLevelXP, nextLevelXP, 0, 1, currentXP );
				// Scaled by 1/timeScale so the bar moves in real time: at timeScale 0.5 the 1.5 s
				// tween still takes 1.5 real seconds. Update keeps this in step if timeScale
				// changes, and keeps the last scale while the game is paused at 0.
				tween = HOTween.To(slider, tweenTime, new TweenParms().Prop("value", progress).Ease(EaseType.Linear).TimeScale(1/Time.timeScale));
			}else
			{
				newlevel = level;
				newLevelXP = thisLevelXP;
				ownedXP = currentXP;
				newNextLevelXP = nextLevelXP;

				// Fills to full first; nextLevel then resets to 0 and fills to the progress in the
				// new level from the stored values.
				tween = HOTween.To(slider, tweenTime, new TweenParms().Prop("value", 1).Ease(EaseType.Linear).TimeScale(1/Time.timeScale).OnComplete(nextLevel));
			}
		}
	}

	void Update()
	{
		if (tween != null && Time.timeScale > 0)
			tween.timeScale = 1f / Time.timeScale;
	}

	void nextLevel()
	{
		label.text = "Level " + newlevel;
		tween.Kill ();
		slider.value = 0;
		levelUpEvent.CallCallback(newlevel);

		float progress = GameSystem.mapRange(newLevelXP, newNextLevelXP, 0, 1, ownedXP );
		tween = HOTween.To(slider, tweenTime, new TweenParms().Prop("value", progress).Ease(EaseType.Linear).TimeScale(1/Time.timeScale));

	}

}
