/*
 * Static hub for Facebook state shared by the game: InitFB creates the shared PlayerList cache
 * once and starts SDK initialization, and OnComplete records the login state, runs the stored init
 * callback and, if the user is already logged in, has an FBProcessor fetch the friends list.
 * FBLogin asks for read permissions; on success AuthCallback saves the user ID into
 * PlayerDataStore, then requests the email and the friends list. Friend responses fill FriendIds
 * and FriendCount and start name and photo lookups that add FBInfo entries to PlayerList. InitFB
 * must run first, since those lookups search and add to PlayerList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Facebook;
using Facebook.Unity;

public static class FBManager
{
    static public List<FBInfo> PlayerList = null;

    public static int FriendCount;
    /// <summary>The IDs that the friends list returned; other cached lookups are not friends.</summary>
    public static List<string> FriendIds = new List<string>();
    public static string MyFacebookId;
    public static FBInfo Me;
    public static bool IsFBLogedIn { get; private set; }
    public static bool HasGotData;
    private static System.Action InitCompleteCallback;
    private static System.Action _loginCallback;

    public static bool IsMyself(string id)
    {
        return MyFacebookId == id;
    }

    public static void InitFB(System.Action onComplete = null)
    {
        if (PlayerList == null)
        {
            PlayerList = new List<FBInfo>();
            // FriendCount stays -2 until a friends response overwrites it with the size of the
            // returned list.
            FriendCount = -2;
        }

        // When the SDK is already initialized, OnComplete is not scheduled by this call, so a
        // callback passed here is stored but this call does not run it.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnComplete);
        }
        // A null argument keeps any callback stored by an earlier call.
        if (onComplete != null)
        {
            InitCompleteCallback = onComplete;
        }
        Debug.Log("FBManager InitFB");
    }

    static void OnComplete()
    {
        IsFBLogedIn = FB.IsLoggedIn;

        if (InitCompleteCallback != null)
        {
            InitCompleteCallback();
        }
        Debug.Log("IsFBLogedIn " + IsFBLogedIn);
        if (IsFBLogedIn)
        {
            ProcessFBInfo();
        }
    }

    public static void FBLogin(System.Action callback)
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, AuthCallback);
            _loginCallback = callback;
        }
    }

    static void AuthCallback(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else if (FB.IsLoggedIn)
        {
            IsFBLogedIn = FB.IsLoggedIn;
            Debug.Log("FB is logged in");
            AccessToken token = AccessToken.CurrentAccessToken;
            // The chained assignment sets both the store's field and MyFacebookId to the token's
            // user ID before the account data is written.
            PlayerDataStore.instance.facebookID = MyFacebookId = token.UserId;
            PlayerDataStore.instance.WriteAccountData();

            Debug.Log(token.UserId);
            foreach (string perm in token.Permissions)
            {
                Debug.Log(perm);
            }
            GetFBEmail();
            ProcessFBInfo();
        }
        else
        {
            Debug.Log("FB is not logged in");
        }
    }

    /// <summary>
    /// Your own ID never counts as a friend, even if it appears in FriendIds.
    /// </summary>
    public static bool IsMyFriend(string facebookID)
    {

        // Only an ID that the friends list returned counts, not one cached by another lookup.
        if ((facebookID != MyFacebookId) && FriendIds.Contains(facebookID))
            return true;
        return false;
    }

    static void ProcessFBInfo()
    {
        FBProcessor fbp = new FBProcessor(MyFacebookId);
        fbp.GetFBFriends();
    }

    static void GetFbData(string id)
    {
        FBInfo player = new FBInfo(id);
        PlayerList.Add(player);

        if (IsMyself(id))
        {
            Me = player;
            FB.API("/me/friends", HttpMethod.GET, ProcessFBFriend);
            return;
        }
    }

    /// <summary>
    /// Unlike FBProcessor.ProcessFBFriend, this handler sets FriendCount but adds nothing to
    /// FriendIds.
    /// </summary>
    static void ProcessFBFriend(IGraphResult result)
    {   // format to List
        List<object> friends = result.ResultDictionary["data"] as List<object>;
        FriendCount = friends.Count;
        foreach (var friend in friends)
        {
            var entry = friend as Dictionary<string, object>;
            FBProcessor fbp = new FBProcessor(entry["id"].ToString());
            fbp.GetFBInfo();
        }
    }

    static void GetFBEmail()
    {
        Debug.Log("/" + MyFacebookId + "?fields=email");
        FB.API("/" + MyFacebookId + "?fields=email", HttpMethod.GET, StoreFBEmail);

    }
    /// <summary>
    /// The login callback runs only after the email request succeeds; on an error only the error is
    /// logged.
    /// </summary>
    static void StoreFBEmail(IGraphResult result)
    {
        if (result.Error == null)
        {
            string email = result.ResultDictionary["email"].ToString();
            PlayerDataStore.instance.facebookEmail = email;
            Debug.Log("GetFBEmail " + email);
            _loginCallback();
        }
        else
        {
            Debug.Log(result.Error);
        }
    }

    static public void GetFbName(string name, string id)
    {
        PlayerList.Find(p => p.ID == id);
    }

    static public void GetMyFbName(string name)
    { }
}
