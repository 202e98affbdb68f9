/*
 * Keeps a Facebook session and the friend data built on it. Initialize restores the saved best
 * score and starts the SDK. Once the SDK is ready with a session, or after a login, friend scores
 * are fetched from the Graph API and each friend's picture is cached in friendImages. At a round's
 * end SetBeatenFriends compares those scores with the stored best, saves a higher score and posts
 * it when publish permission is held. LogOut empties the cached friend data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

/// <summary>
/// Facebook login, the friends' scores and pictures, the friends a round's score passed, and the
/// requests sent to them.
/// </summary>
public class FacebookManager : Manager
{
    // A struct, so an entry never set reads as no id and no name.
    public struct ScoreEntry
    {
        public string id;
        public string name;
        public int score;
    }

    public static FacebookManager Instance { get; private set; }

    public Action onLoggedIn;
    // Highest score first.
    public List<ScoreEntry> beatenFriends = new List<ScoreEntry>();
    public Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();

    List<ScoreEntry> friendScores = new List<ScoreEntry>();
    int bestScore;

    public override void Initialize()
    {
        Instance = this;
        bestScore = CloudManager.Instance.LoadInt("facebook=bestScore", true);
        FB.Init(OnInitComplete);
    }

    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
    }

    public void LogOut()
    {
        FB.LogOut();
        friendScores.Clear();
        // A new list is assigned rather than the old one cleared, so a reference to the old list
        // taken earlier keeps its entries.
        beatenFriends = new List<ScoreEntry>();
        friendImages.Clear();
    }

    public void PromptForPublish()
    {
        FB.LogInWithPublishPermissions(new List<string> { "publish_actions" }, OnPublishLogin);
    }

    /// <summary>
    /// Called at the end of a round: the friends whose score the best score so far had not reached
    /// and this score passes.
    /// </summary>
    public void SetBeatenFriends(int score)
    {
        // Uses bestScore before it is raised below, so the order matters. With best 50 and score
        // 80, friends at 50 to 79 qualify, while one at 49 or at 80 does not. When score is not
        // above bestScore the list comes out empty.
        beatenFriends = friendScores.FindAll(f => f.score >= bestScore && f.score < score);
        beatenFriends.Sort((a, b) => b.score.CompareTo(a.score));

        if (score > bestScore)
        {
            // Save's return value becomes the new best, so PostScore sends this round's score.
            bestScore = CloudManager.Instance.Save(score, "facebook=bestScore", true);
            PostScore();
        }
    }

    public void ShareToFriends(List<string> target, FacebookDelegate<IAppRequestResult> callback)
    {
        FB.AppRequest(Language.Get("FACEBOOK_REQUEST_BEATFRIEND"), target, null, null, null, "", Language.Get("FACEBOOK_REQUEST_TITLE"), callback);
    }

    void OnInitComplete()
    {
        // A session still logged in from before loads friend scores without a new login.
        if (FB.IsLoggedIn)
        {
            LoadFriendScores();
        }
    }

    void OnLogin(ILoginResult result)
    {
        // A cancelled or failed login leaves FB.IsLoggedIn false and changes nothing.
        if (!FB.IsLoggedIn)
        {
            return;
        }

        // The first login earns the reward the end screen offers for it.
        if (!MonetizationManager.Instance.HasLoggedInToFacebook())
        {
            GameManager.Instance.ChangeCoins(MonetizationManager.Instance.facebookLoginReward, true);
        }
        // Marked after the check, so the reward is paid only on the first login.
        MonetizationManager.Instance.LoggedInToFacebook();
        LoadFriendScores();

        if (onLoggedIn != null)
        {
            onLoggedIn();
        }

        if (!HasPublishPermission())
        {
            UIManager.Instance.PopIn("POPUP_ASKFORPUBLISH", true);
        }
    }

    void OnPublishLogin(ILoginResult result)
    {
        // Runs whatever the result, because PostScore checks the permission itself; a refusal
        // sends nothing.
        PostScore();
    }

    bool HasPublishPermission()
    {
        return FB.IsLoggedIn && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
    }

    void PostScore()
    {
        if (HasPublishPermission())
        {
            FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", bestScore.ToString() } });
        }
    }

    void LoadFriendScores()
    {
        FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, OnFriendScores);
    }

    void OnFriendScores(IGraphResult result)
    {
        object data;
        // On an error or a missing "data" key, the previous friend scores stay as they were.
        if (!string.IsNullOrEmpty(result.Error) || !result.ResultDictionary.TryGetValue("data", out data))
        {
            Debug.Log("FacebookManager: no friend scores: " + result.Error);
            return;
        }

        friendScores.Clear();
        // Each entry is cast to a dictionary holding "score" and a "user" dictionary with "id" and
        // "name"; another shape throws here.
        foreach (Dictionary<string, object> entry in (List<object>)data)
        {
            Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
            string id = (string)user["id"];
            // Skips the player's own entry, so they never show up as a friend they beat.
            if (id != AccessToken.CurrentAccessToken.UserId)
            {
                friendScores.Add(new ScoreEntry { id = id, name = (string)user["name"], score = Convert.ToInt32(entry["score"]) });
                LoadFriendImage(id);
            }
        }
    }

    void LoadFriendImage(string id)
    {
        // Pictures already cached are not requested again when scores reload.
        if (friendImages.ContainsKey(id))
        {
            return;
        }

        FB.API("/" + id + "/picture?type=square&width=128&height=128", HttpMethod.GET, delegate (IGraphResult result)
        {
            // A failed download adds no entry, so the next score load asks for it again.
            if (result.Texture != null)
            {
                friendImages[id] = result.Texture;
            }
        });
    }
}
