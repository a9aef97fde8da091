/*
 * Social button that either opens achievements or starts a login with no callback, depending on
 * openAchievements. It can also hide itself at start when the player is already logged in.
 */
using UnityEngine;
using ObreDor.Social;

public class SocialLoginButton : MonoBehaviour
{
    public bool openAchievements = false;
    public bool hideIfLogined = false;


    void Start()
    {
        if (hideIfLogined && SocialPlayer.IsLogined)
        {
            gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        if (openAchievements)
        {
            SocialPlayer.OpenAchievements();
        }
        else
        {
            SocialPlayer.Login(null);            
        }
    }
}
