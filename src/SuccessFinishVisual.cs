/*
 * Plays the finish-screen star sequence. StartAnimation picks the finished or failed title. Update
 * then reveals one star per second of unscaled time through FinishWindowManager.SetStar. It raises
 * AnimationFinished once all earned stars are shown. Star missions hide the star row and count as
 * failed below three stars; at three they show Finished but reveal no stars.
 */
using System;
using UnityEngine;

[Serializable]
public class SuccessFinishVisual : IAnimation
{
    public int starsEarned { get; private set; }
	public Camera flagCamera;
	public GameObject flagObject;
	public override event System.Action<IAnimation> AnimationFinished;

	public FinishWindowManager finishManager;

	private bool playing;
	private float timer;
	private int starsShown;
    private bool calledFinish;

    public UILabel title;
    public GameObject starsRoot;

    private void Activate(int starsCount, bool starMission)
	{
		flagObject.SetActive(true);
		flagCamera.enabled = true;
		// Star missions reveal no stars because their star row is hidden.
		starsEarned = starMission ? 0 : starsCount;
		timer = 0f;

        FinishCameraEnabler.Instance.Activate();
	}
	
	public override void StartAnimation()
	{
        bool starMission = Race.pickRaceMode.starMission;

        int starsCount = RaceMode.Stars;
        // For a star mission, two stars become zero, giving the failed title.
        if (starMission && starsCount < 3)
        {
            starsCount = 0;
        }

        starsRoot.SetActive(!starMission);
        title.text = Localization.Get(starsCount > 0 ? "FinishedKey" : "FailedKey");


        starsEarned = 0;
        starsShown = 0;
        calledFinish = false;
        // With no stars, the flag and finish camera stay off, and Update raises AnimationFinished
        // on its first frame.
        if (starsCount > 0)
		{
            Activate(starsCount, starMission);
		}
		playing = true;
	}
	
	private void Update()
	{
		if (playing == false) return;
		
		// Unscaled time keeps the reveal running while Time.timeScale is zero.
		timer += Time.unscaledDeltaTime;
		if (starsShown < starsEarned)
		{
			// The first star appears one second after start, so three stars are all shown after
			// about three seconds.
			if (timer >= 1f)
			{
				finishManager.SetStar(starsShown);
				timer = 0;
				starsShown++;
			}
		}
		else
		{
            // Raised only once; playing stays true, so Update keeps running but does nothing more.
            if (!calledFinish)
            {
                calledFinish = true;
                SystemExtensions.CallCallback(AnimationFinished, this);
            }
		}
	}
}
