/*
 * Popup listing up to five beaten friends, cloning the entry template for each one and filling in
 * the name and cached profile image. Share sends a request to the first five ids in one call, and
 * a non-null result closes the popup and records the share. OnDisable destroys the clones so the
 * next Setup builds a fresh list.
 */
using Noodle;

using System.Collections.Generic;

using UnityEngine;

using Facebook.Unity;

public class Popup_BeatFriends : Popup
{
    public Popup_BeatFriends_Entry entryTemplate;
    List<FacebookManager.ScoreEntry> beatenScores;

    List<GameObject> entries = new List<GameObject>();

    public override void Setup()
    {
        beatenScores = FacebookManager.Instance.beatenFriends;
        // Caps the list at five; for example, 8 beaten friends show indices 0 to 4, and 0 shows
        // nothing.
        int amount = Mathf.Clamp(beatenScores.Count, 0, 5);

        for (int i = 0; i < amount; i++)
        {
            // Clones go beside the template in the popup; they are tracked in entries so OnDisable
            // can destroy them.
            Popup_BeatFriends_Entry entry = Instantiate(entryTemplate);
            entry.transform.SetParent(entryTemplate.transform.parent, false);

            Texture friendImage = null;
            if (!string.IsNullOrEmpty(beatenScores[i].id))
            {
                FacebookManager.Instance.friendImages.TryGetValue(beatenScores[i].id, out friendImage);
            }
            
            entry.Setup(friendImage, beatenScores[i].name);
            entry.gameObject.SetActive(true);
            entries.Add(entry.gameObject);
        }
    }

    public override void Tick()
    {
        base.Tick();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickClose();
        }
    }

    public void OnClickClose()
    {
        PopOut();
    }

    public void OnClickShare()
    {
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
        int amount = Mathf.Clamp(beatenScores.Count, 0, 5);
        // The capacity uses the full count, but only the first amount ids are added, using the
        // same cap as Setup.
        List<string> target = new List<string>(beatenScores.Count);

        for (int i = 0; i < amount; i++)
        {
            target.Add(beatenScores[i].id);
        }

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

    void OnDisable()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            Destroy(entries[i]);
        }

        entries.Clear();
    }
}
