// Stand-in for the Facebook SDK for Unity: a sign-in service over the users in FBData; callbacks come a frame later.
// Login signs in as the user whose id FB_USER (environment) names, else as the first user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    public interface ILoginResult : IResult { }

    class Result : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        public static readonly List<(string name, float? value, Dictionary<string, object> parameters)> AppEvents =
            new List<(string, float?, Dictionary<string, object>)>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static void Later(Action a) => Host.Run(Next(a));

        static IEnumerator Next(Action a)
        {
            yield return null;
            a();
        }

        public static void Init(Action onInitComplete) => Later(() =>
        {
            IsInitialized = true;
            onInitComplete();
        });

        public static void ActivateApp() => LogAppEvent("fb_mobile_activate_app");

        /// <summary>
        /// Events are only kept in AppEvents here, whereas the SDK sends them to Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            AppEvents.Add((logEvent, valueToSum, parameters));

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => Later(() =>
        {
            string id = Environment.GetEnvironmentVariable("FB_USER") ?? (string)FBData.Users[0]["id"];
            // Every requested permission is granted and login never fails or is cancelled here,
            // unlike the SDK, where the user may decline.
            AccessToken.CurrentAccessToken = new AccessToken { UserId = id, Permissions = permissions.ToList() };
            callback(new Result { ResultDictionary = new Dictionary<string, object> { ["user_id"] = id } });
        });

        /// <summary>
        /// method and formData are ignored, so a POST is answered like a GET, unlike the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) =>
            Later(() => callback(Answer(query)));

        // "/ID?fields=a,b", "/ID/picture?width=W&height=H", "/ID/friends"; "me" is the signed-in user.
        static Result Answer(string query)
        {
            var q = query.TrimStart('/').Split('?');
            var path = q[0].Split('/');
            var args = (q.Length > 1 ? q[1].Split('&') : new string[0]).Select(a => a.Split('=')).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : "");
            var user = User(path[0] == "me" ? AccessToken.CurrentAccessToken?.UserId : path[0]);
            var r = new Result();
            if (!IsLoggedIn) r.Error = "An active access token must be used";
            else if (user == null) r.Error = "Unknown id " + path[0];
            else if (path.Length == 1)
            {
                var fields = args.GetValueOrDefault("fields", "id,name").Split(',');
                if (fields.All(f => user[f] is JValue))
                    r.ResultDictionary = fields.ToDictionary(f => f, f => ((JValue)user[f]).Value);
                else r.Error = "Unknown field in " + args["fields"];
            }
            else if (path[1] == "picture")
                r.Texture = new Texture2D(int.Parse(args.GetValueOrDefault("width", "50")), int.Parse(args.GetValueOrDefault("height", "50"))) { name = (string)user["id"] };
            else if (path[1] == "friends")
                r.ResultDictionary = new Dictionary<string, object>
                {
                    ["data"] = user["friends"].Select(f => (object)new Dictionary<string, object> { ["id"] = (string)f, ["name"] = (string)User((string)f)["name"] }).ToList()
                };
            else r.Error = "Unknown edge " + path[1];
            return r;
        }

        static JToken User(string id) => FBData.Users.FirstOrDefault(u => (string)u["id"] == id);
    }
}
