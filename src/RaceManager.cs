/// <summary>
/// Starts, pauses and finishes the current race.
/// </summary>
public class RaceManager
{
    public Race CurrentRace { get; private set; }

    /// <summary>A new race for Race.pickRaceMode with the current car.</summary>
    public void StartRace()
    {
        CurrentRace = new Race { car = DataModel.Inventory.CurrentCar };
        RaceMode.Stars = 0;
        GameAnalyticsEvents.ReportStart(CurrentRace, Race.pickRaceMode);
    }

    public void PauseRace(bool pause)
    {
        CurrentRace.Status = pause ? RaceState.Paused : RaceState.Starting;
    }

    /// <summary>
    /// Ends the race once: raises Finished, counts the race, pays the race's gold and has the
    /// recording of the player's run stored.
    /// </summary>
    public void FinishRace()
    {
        Race race = CurrentRace;
        if (race.Status == RaceState.Finished)
            return;
        race.Status = RaceState.Finished;
        ChangePlayerName.racesCount++;
        VipWindowController.racesCount++;
        DataModel.PlayerInfo.Gold += race.TotalGold;
        if (GhostRecorder.activeRecorder != null)
            GhostRecorder.activeRecorder.CloudStore();
        GameAnalyticsEvents.ReportFinish(race, RaceMode.Stars, Race.pickRaceMode);
    }
}
