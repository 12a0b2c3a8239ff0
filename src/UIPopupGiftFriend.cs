/*
 * Each time the popup opens, lists the player's Facebook friends, except the player, as toggle
 * items and tracks which are checked. Send makes one gift request for all checked friends, then
 * closes the popup and refreshes the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopupGiftFriend : MonoBehaviour
{
    public GameObject GridRoot;
    public GameObject PrefabItem;

    private List<string> _selected = new List<string>();

    void OnEnable()
    {
        // The selection starts empty each time the popup opens.
        _selected.Clear();
        NGUITools.DestroyChildren(GridRoot.transform);
        foreach (FBInfo friend in FBManager.PlayerList)
        {
            if (friend.ID == FBManager.MyFacebookId) continue;
            NGUITools.AddChild(GridRoot, PrefabItem).GetComponent<UIPopupGiftFriendItem>().Init(this, friend.ID);
        }
        GridRoot.GetComponent<UIGrid>().Reposition();
    }

    public void ProcessSelectedFriendList(string fbId, UIToggle toggle)
    {
        // Removing first keeps each id in the list at most once, however often a toggle fires.
        _selected.Remove(fbId);
        if (toggle.value)
            _selected.Add(fbId);
    }

    public void Send()
    {
        // The pool is spent on sending, so nothing goes out without a chosen friend.
        if (_selected.Count > 0)
            StartCoroutine(SendCo());
    }

    private IEnumerator SendCo()
    {
        bool ret = false;
        yield return PlayerDataStore.instance.QueryGiveFriendGift(new List<string>(_selected), value => { ret = value; });
        if (ret)
        {
            Close();
            // GameObject.Find finds only an active object named MainScript.
            GameObject.Find("MainScript").GetComponent<MainMenu>().Refresh();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
