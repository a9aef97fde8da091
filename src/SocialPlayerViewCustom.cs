using ObreDor.Social;
using UnityEngine;

/// <summary>
/// Shows a social player's name and avatar.
/// </summary>
public class SocialPlayerViewCustom : MonoBehaviour
{
    public UITexture myTexture;
    public UILabel nameLabel;

    public void Init(SocialPlayer player)
    {
        nameLabel.text = player.DisplayName;
        player.GetTexture(texture =>
        {
            // The download may end after the view is gone.
            if (myTexture != null)
                myTexture.mainTexture = texture;
        });
    }
}
