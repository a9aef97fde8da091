/*
 * Holds one calendar day's widgets: SetCost writes the gold amount only when a label is assigned,
 * SetEnabled toggles the achieved marker, and SetGold hides the police image and shows a premium
 * amount.
 */
using System;
using UnityEngine;

[Serializable]
public class CalendarRewardView
{
    public GameObject achieved;
	public UILabel label;
    public GameObject policeView;
    public GameObject textureGold;
    public UILabel premiumReward;

	public void SetCost(int cost)
	{
		if (label != null)
			label.text = cost.ToString();
	}

    public void SetGold(int cost)
    {
        this.textureGold.SetActive(true);
        this.policeView.SetActive(false);
        this.premiumReward.text = cost.ToString();
    }

	public void SetEnabled(bool enabled = true)
	{
        achieved.SetActive(enabled);
	}
}
