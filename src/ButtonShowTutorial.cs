/*
 * Forwards each click to HideIfLoginedToSocial.ShowTutorial, keeping no state itself.
 */
using UnityEngine;

public class ButtonShowTutorial : MonoBehaviour
{
    void OnClick()
    {
        HideIfLoginedToSocial.ShowTutorial();
    }
}
