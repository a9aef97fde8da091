/*
 * Pauses or resumes the game. It sets the pause flag when asked, pauses or resumes the race, then
 * shows the pause window or hides the topmost one. A click resumes.
 */
using UnityEngine;

public class Unpause : MonoBehaviour
{
    public static void PauseGame(bool pause, bool updateValue = true)
    {
        if (updateValue) PauseManager.setPause(pause);

        DataModel.RaceManager.PauseRace(pause);
                
        if (pause)
        {
            ObreDor.Windows.Show(ObreDor.WindowType.GamePause);
        }
        else
        {
            // Resuming hides whatever window is topmost, if any is open.
            Window lastWindow = ObreDor.Windows.GetLastWindow();            
            if (lastWindow != null)
            {
                lastWindow.Hide();
            }
        }
	}
	
	public void OnClick()
	{
		PauseGame(false);
	}
}
