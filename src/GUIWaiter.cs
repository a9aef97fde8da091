/*
 * Scene-wide singleton for a loading window and an OK dialog. Each Show call first hides the
 * earlier window of its own kind. Showing the dialog also hides the loading window. Callers reach
 * it through Instance, which is null before Awake and after destruction.
 */
using UnityEngine;

public class GUIWaiter : MonoBehaviour
{

    public static GUIWaiter Instance { get; private set; }

    Window waitWindow;
    Window errorWindow;
    void Awake()
    {
        Instance = this;
    }

    protected virtual void OnDestroy() {
        Instance = null;
    }

    public void ShowLoading()
    {
        CloseLoading();
        // The true argument is the forceShow flag of the window manager, as used by
        // ShowWindowOnClick.
        waitWindow = ObreDor.Windows.Show(ObreDor.WindowType.WaitWindow, true);
    }

    public void CloseLoading()
    {
        if (waitWindow != null)
        {
            waitWindow.Hide();
        }
    }

    public void ShowDialog()
    {
        CloseLoading();
        CloseDialog();
        errorWindow = ObreDor.Windows.Show(ObreDor.WindowType.OkWindow, true);
    }

    public void CloseDialog()
    {
        if (errorWindow != null)
        {
            errorWindow.Hide();
        }
    }
}
