/*
 * Restores saved progress from the game server. A click closes the window and shows the loading
 * window. The loading window is hidden only after the loaded JSON has updated the data model.
 */
using UnityEngine;

public class ButtonRestoreProgress : MonoBehaviour 
{
    public Window window;

    public void OnClick()
    {        
        CloseWindow();
        GUIWaiter.Instance.ShowLoading();
            
        GameServerClient.Load((json) => {
            DataModel.UpdateDataModel(json);
            GUIWaiter.Instance.CloseLoading();
        });
    }

    /// <summary>
    /// The window is optional, so a null reference is skipped.
    /// </summary>
    private void CloseWindow()
    {
        if (window != null)
        {
            window.Hide();
        }
    }
}
