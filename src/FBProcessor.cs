/*
 * Fetches one Facebook user's name and 84x84 square photo through Graph API calls, keeps them in
 * an FBInfo entry in FBManager.PlayerList and passes them to optional callbacks. GetFBInfo serves
 * an entry already in the list at once; otherwise it adds a new entry and sends two independent
 * requests whose handlers fill the entry as replies arrive, in either order. GetFBFriends requests
 * the current user's friends and, for each one, records the ID in FBManager.FriendIds and starts
 * GetFBInfo on a fresh processor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Facebook;
using Facebook.Unity;

public class FBProcessor
{
    System.Action<string> _SetNameCallback;
    System.Action<Texture> _SetPhotoCallback;
    System.Action<string> _SetEmailCallback;
    FBInfo _FbData;
    string _FbID;

    public FBProcessor(string facebookID, System.Action<string> setNameCallback = null, System.Action<Texture> setPhotoCallback = null, System.Action<string> setEmailCallback = null)
    {
        _FbID = facebookID;
        if (setNameCallback != null)
        {
            _SetNameCallback = setNameCallback;
        }
        if (setPhotoCallback != null)
        {
            _SetPhotoCallback = setPhotoCallback;
        }
        if (setEmailCallback != null)
        {
            _SetEmailCallback = setEmailCallback;
        }
    }

    public void GetFBInfo()
    {
        // check if Name and Photo already stocked
        _FbData = FBManager.PlayerList.Find(p => p.ID == _FbID);
        // Callbacks get whatever the cached entry holds now, which may still be unfilled if its
        // own requests have not answered yet.
        if (_FbData != null)
        {
            if (_SetNameCallback != null)
            {
                _SetNameCallback(_FbData.Name);
            }
            if (_SetPhotoCallback != null)
            {
                _SetPhotoCallback(_FbData.Photo);
            }
        }
        //Otherwise
        else
        {
            _FbData = new FBInfo(_FbID);
            // The entry is added before the requests go out, so another lookup for the same ID
            // finds it and sends no second pair of requests.
            FBManager.PlayerList.Add(_FbData);
            GetFBName(_FbID);
            GetFBPhoto(_FbID);
        }
    }
    void GetFBName(string facebookID)
    {
        Debug.Log("/" + facebookID + "?fields=name");
        FB.API("/" + facebookID + "?fields=name", HttpMethod.GET, StoreFBName);
    }
    void StoreFBName(IResult result)
    {
        if (result.Error == null)
        {
            string name = result.ResultDictionary["name"].ToString();
            if (_SetNameCallback != null)
            {
                _SetNameCallback(name);
            }
            _FbData.Name = name;
            Debug.Log("GetFBName " + name);
        }
        else
        {
            Debug.Log(result.Error);
        }
    }
    void GetFBPhoto(string facebookID)
    {
        Debug.Log("/" + facebookID + "/picture?type=square&height=84&width=84");
        FB.API("/" + facebookID + "/picture?type=square&height=84&width=84", HttpMethod.GET, StoreFBPhoto, null);
    }
    /// <summary>
    /// Success is judged by the presence of a texture, not by the error field; without one only the
    /// error is logged.
    /// </summary>
    void StoreFBPhoto(IGraphResult result)
    {
        if (result.Texture != null)
        {
            Texture2D photo = result.Texture;
            if (_SetPhotoCallback != null)
            {
                _SetPhotoCallback(photo);
            }
            _FbData.Photo = photo;
        }
        else
        {
            Debug.Log(result.Error);
        }
    }
    public void GetFBFriends()
    {
        FB.API("/me/friends", HttpMethod.GET, ProcessFBFriend);
    }

    public void ProcessFBFriend(IGraphResult result)
    {   // format to List
        List<object> friends = result.ResultDictionary["data"] as List<object>;
        // Each response appends to FriendIds without clearing it, and FriendCount is the size of
        // this response only.
        FBManager.FriendCount = friends.Count;
        foreach (var friend in friends)
        {
            var entry = friend as Dictionary<string, object>;
            FBManager.FriendIds.Add(entry["id"].ToString());
            FBProcessor fbp = new FBProcessor(entry["id"].ToString());
            fbp.GetFBInfo();
        }
    }
}
