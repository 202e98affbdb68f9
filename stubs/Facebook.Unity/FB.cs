// Stand-in for the Facebook SDK's FB class, login and graph results (the SDK is not available here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; set; }

        public string UserId { get; set; }
        public IEnumerable<string> Permissions { get; set; }
    }

    public static class FB
    {
        // Set by a test: the signed-in player's id, the friends "/app/scores" lists, and whether the
        // next login dialog is closed.
        public static string userId = "player";
        public static List<(string id, string name, int score)> friends = new List<(string id, string name, int score)>();
        public static bool loginCancelled;
        // What the game sent: the last score posted, the app requests with their recipients.
        public static int postedScore;
        public static readonly List<IEnumerable<string>> appRequests = new List<IEnumerable<string>>();

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!loginCancelled)
            {
                // Grants the requested permissions at once, added to any token already held, with
                // no login dialog, where the real SDK asks the player first.
                AccessToken token = AccessToken.CurrentAccessToken ?? new AccessToken { UserId = userId, Permissions = new string[0] };
                token.Permissions = token.Permissions.Union(permissions).ToList();
                AccessToken.CurrentAccessToken = token;
            }
            if (callback != null)
            {
                callback(new Result());
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers synchronously, before API returns, from the fields above instead of a Graph API
        /// request; any query not matched here succeeds with an empty ResultDictionary.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            Result result = new Result { ResultDictionary = new Dictionary<string, object>() };
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else if (query.StartsWith("/me/scores") && method == HttpMethod.POST)
            {
                postedScore = int.Parse(formData["score"]);
            }
            else if (query.StartsWith("/app/scores"))
            {
                List<object> data = new List<object>();
                foreach ((string id, string name, int score) friend in friends)
                {
                    Dictionary<string, object> user = new Dictionary<string, object> { { "id", friend.id }, { "name", friend.name } };
                    data.Add(new Dictionary<string, object> { { "score", (long)friend.score }, { "user", user } });
                }
                result.ResultDictionary["data"] = data;
            }
            else if (query.Contains("/picture"))
            {
                result.Texture = new Texture2D(128, 128);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            // Only the recipients are recorded and the callback runs at once; no request dialog is
            // shown and the other arguments are ignored.
            appRequests.Add(to);
            if (callback != null)
            {
                callback(new Result());
            }
        }

        class Result : ILoginResult, IGraphResult, IAppRequestResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public Texture2D Texture { get; set; }
        }
    }
}
