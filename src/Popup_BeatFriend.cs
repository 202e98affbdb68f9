/*
 * Popup showing one friend whose score was beaten, the first of FacebookManager.beatenFriends,
 * with their cached profile image. Share sends that friend a request, and a non-null result closes
 * the popup and records the share.
 */
using Noodle;

using System.Collections.Generic;

using UnityEngine;

using Facebook.Unity;

public class Popup_BeatFriend : Popup
{
    public Popup_BeatFriends_Entry entry;
    FacebookManager.ScoreEntry beatenScore;

    public override void Tick()
    {
        base.Tick();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickClose();
        }
    }

    public override void Setup()
    {
        List<FacebookManager.ScoreEntry> mostBeatenScores = FacebookManager.Instance.beatenFriends;

        if (mostBeatenScores.Count > 0)
        {
            beatenScore = mostBeatenScores[0];
        }

        Texture friendImage = null;
        // The image lookup is skipped when the id is empty; the entry then falls back to its
        // placeholder image.
        if (!string.IsNullOrEmpty(beatenScore.id))
        {
            FacebookManager.Instance.friendImages.TryGetValue(beatenScore.id, out friendImage);
        }

        entry.Setup(friendImage, beatenScore.name);
    }

    public void OnClickClose()
    {
        PopOut();
    }

    public void OnClickShare()
    {
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
        List<string> target = new List<string>(1);

        target.Add(beatenScore.id);

        FacebookManager.Instance.ShareToFriends(target, Results);
    }

    void Results(IAppRequestResult results)
    {
        if (results != null)
        {
            OnClickClose();
            AnalyticsManager.Instance.SharedBeatFriend();
        }
    }

    /// <summary>
    /// Clears the profile texture so the popup keeps no reference to the friend image while hidden.
    /// </summary>
    void OnDisable()
    {
        entry.profile.texture = null;
    }
}
