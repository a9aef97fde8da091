/// <summary>
/// Mission marker whose click checks the race mode's prerequisite first. An unmet prerequisite
/// shows an error listing it; otherwise the mission story window opens.
/// </summary>
public class MapPickElementMission : MapPickElement
{
    public string AvatarResoucePath;
    public string DescriptionLocalKey;

    public override void OnClick()
    {
        MissionPrerequsite mp = pickRaceMode.prerequisite;
        if (mp.IsPrerequisiteCompleted() == false)
        {
            WindowError.ShowPrerequisites(mp);
            return;
        }
        // Race.pickRaceMode changes only after the prerequisite check passes.
        Race.pickRaceMode = pickRaceMode;
        ObreDor.Windows.Show(ObreDor.WindowType.SelectMissionStory);
    }    
}
