/*
 * Supplies the rows of the race results scroll view and applies end-of-race rewards. Enabling it
 * finishes the race in the race manager. Start then builds the rows and hides restart when any
 * star was earned. A star mission with three stars also advances the mission and pays its gold and
 * premium gold, and a full-screen ad follows. Init builds the rows once, on the first call from
 * UpdateView or Count; ObjectAtIndex turns each row into a prefab instance.
 */
using System.Collections.Generic;
using UnityEngine;
using ObreDor.Social;
using System;

[Serializable]
public class GameFinishScrollDelegate : ScrollViewDelegate
{
	public ScrollItemPropertyView prefab;
    public GameObject restartGO;
    public int RaceExp { get; private set; }

    public void OnEnable()
    {
		// OnEnable runs before Start, so the race is finished before Init reads its statistics.
		DataModel.RaceManager.FinishRace();
    }

	/// <summary>
	/// Keeps Init to one run, so row building and the star payout in it happen once per instance.
	/// </summary>
	private bool initialized = false;

	private List<ItemProperty> itemProperties;

	private int racePoints;

    void Start()
    {
        RaceExp = 0;        
        UpdateView();


        int starsCount = RaceMode.Stars;
        if (starsCount > 0)
        {
            restartGO.SetActive(false);        
        }
        PickRaceMode prm = Race.pickRaceMode;
        // Mission rewards need all three stars; fewer pay nothing here.
        if (prm.starMission)
            if (starsCount == 3)
            {
                MissionManager.Instance.IncreaseMission(prm);
                DataModel.PlayerInfo.Gold += prm.goldForMission;
                DataModel.PlayerInfo.PremiumGold += prm.premiumGoldForMission;

                GoldForLevelupAmount.Show(prm.goldForMission, prm.premiumGoldForMission, GoldForLevelupAmount.RewardType.MISSION_REWARD);
            }
        FullScreenAds.Show();
    }

    

	public void UpdateView()
	{
        Init();
		SocialPlayer.UpdateOnFinish();
	}

	public void Init()
	{
		if (initialized) return;
		Race currentRace = DataModel.RaceManager.CurrentRace;
		
		// The car bonus becomes a percentage row with no money column.
		float bonus = currentRace.car.CarBonus;
		
		itemProperties = new List<ItemProperty>()
		{
			new ItemProperty(Localization.Get("DistanceStatisticsKey"), currentRace.Distance.ToString("F2"), currentRace.DistanceMoney.ToString()),
			new ItemProperty(Localization.Get("TimeSpeedStatisticsKey"), currentRace.TimeOnSpeed.ToString("F2"), currentRace.TimeOnSpeedMoney.ToString()),
			new ItemProperty(Localization.Get("OncomingLaneStatKey"), currentRace.TimeOnLane.ToString("F2"), currentRace.TimeOnLaneMoney.ToString()),
			new ItemProperty(Localization.Get("NearmissStatKey"), currentRace.nearMissCombos.ToString(), currentRace.NearMissMoney.ToString()),
			new ItemProperty(Localization.Get("PrestigeStatKey"), bonus.PlusPercent(), null),
		};

        
        // Outside star missions, earned stars pay the race number's money and experience;
        // experience goes through SetExpSilent, not a plain Exp assignment.
        if (!Race.pickRaceMode.starMission && RaceMode.Stars > 0)
        {
            RaceNumber rn = DataModel.RaceNumbers.Get(currentRace);
            itemProperties.Add(new ItemProperty(Localization.Get("StarsKey"), RaceMode.Stars.ToString(), rn.money.ToString()));

            DataModel.PlayerInfo.Gold += rn.money;
            DataModel.PlayerInfo.SetExpSilent(DataModel.PlayerInfo.Exp + rn.exp);
        }

        if (Race.pickRaceMode.copsEnabled)
        {
            itemProperties.Add(new ItemProperty(Localization.Get("PursuitStatKey"), Race.pickRaceMode.pursuitLevel.ToString(), currentRace.PursuitGold.ToString()));
        }

        RaceCombos combos = Race.raceCombos;
        // Each combo multiplier above 1 gets its own row, formatted with PlusPercent; 1 or below
        // adds no row.
        if (combos.goldBonus > 1f)
	    {
            itemProperties.Add(new ItemProperty(Localization.Get("ExtraGoldKey"), combos.goldBonus.PlusPercent() , null));
	    }
        if (combos.pointsBonus > 1f)
        {
            itemProperties.Add(new ItemProperty(Localization.Get("ExtraPointsKey"), combos.pointsBonus.PlusPercent(), null));
        }


		initialized = true;
	}

    /// <summary>
    /// Calls Init so the count is valid even if the scroll view asks before Start.
    /// </summary>
    public override int Count
    {
        get
        {
            Init();
            return itemProperties.Count;
        }
    }

    /// <summary>
    /// index must be below Count; each call creates a new prefab instance initialised from that
    /// row.
    /// </summary>
    public override GameObject ObjectAtIndex(int index)
    {
        ItemProperty itemProperty = itemProperties[index];
        ScrollItemPropertyView copy = Instantiate(prefab) as ScrollItemPropertyView;
        copy.Init(itemProperty);        
        return copy.gameObject;
    }
}
