using UnityEngine;

/// <summary>
/// A row of a leaderboard: place, avatar, name and value, marked when it is the player's own or a
/// failed run.
/// </summary>
public class PlayerTopItem : MonoBehaviour
{
    public UILabel placeLabel;
    public UILabel nameLabel;
    public UILabel valueLabel;
    public UITexture avatar;
    public GameObject meMark;
    public GameObject failedMark;

    /// <summary>The row player's id.</summary>
    public string addValue;

    public void SetPlayerData(int place, Texture avatarTexture, string playerName, string value, bool isMe, bool failed)
    {
        placeLabel.text = place.ToString();
        SetAvatarTexture(avatarTexture);
        nameLabel.text = playerName;
        valueLabel.text = value;
        meMark.SetActive(isMe);
        failedMark.SetActive(failed);
    }

    /// <summary>Also called when a download ends, maybe after the row is gone.</summary>
    public void SetAvatarTexture(Texture texture)
    {
        if (avatar != null)
            avatar.mainTexture = texture;
    }
}
