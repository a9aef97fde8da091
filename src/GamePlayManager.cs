using UnityEngine;

/// <summary>
/// The race scene's controller: the car's crash and its revive.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
    private const string WeekSeedKey = "multiplayer_seed";

    public static GamePlayManager instance;

    public UITexture bloodTexture;

    private bool gameOver;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>The seed of this week's ghost race, from the remote config.</summary>
    public static int GetWeekServerSeed()
    {
        return WellalorConfig.Get<int>(WeekSeedKey, 0);
    }

    /// <summary>True from the car's crash until it is revived.</summary>
    public bool IsGameOver()
    {
        return gameOver;
    }

    /// <summary>The car crashed: the race is killed and the revive prompt is offered.</summary>
    public void CarCrashed()
    {
        gameOver = true;
        DataModel.RaceManager.CurrentRace.Status = RaceState.Killed;
        ReviveManager.Instance.Show();
    }

    /// <summary>
    /// A video revive counts against the race's video revives, a gold revive charges its price;
    /// either puts the race back to running and closes the prompt.
    /// </summary>
    public ReviveStatus ReviveCar(ReviveReason reason)
    {
        Race race = DataModel.RaceManager.CurrentRace;
        ReviveStatus status = race.CanRevive(reason);
        if (status != ReviveStatus.Revived)
            return status;
        if (reason == ReviveReason.Video)
            race.videoRevives++;
        else
            DataModel.PlayerInfo.Gold -= Race.ReviveGoldPrice;
        gameOver = false;
        race.Status = RaceState.Starting;
        GameAnalyticsEvents.ReportRevive(reason);
        ReviveManager.Instance.HideAndContinue();
        return status;
    }
}
