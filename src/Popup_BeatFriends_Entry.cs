/*
 * Fills one friend row with a name and a profile texture, loading a placeholder from Resources
 * when no image is given.
 */
using UnityEngine;

public class Popup_BeatFriends_Entry : MonoBehaviour
{
    public TMPro.TextMeshProUGUI nameLabel;
    public UnityEngine.UI.RawImage profile;

    public void Setup(Texture image, string playerName)
    {
        if (!image)
        {
            image = Resources.Load("FakeFriends/PLAYER") as Texture;
        }
        profile.texture = image;
        nameLabel.text = playerName;
    }
}
