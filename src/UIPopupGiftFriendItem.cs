/*
 * Sets up one selectable friend row in the gift popup. Init starts a fetch whose callbacks fill
 * the name and photo when they return, then wires the row's toggle so each change reports this
 * friend's id to the popup.
 */
using UnityEngine;

public class UIPopupGiftFriendItem : MonoBehaviour
{
    public UILabel Name;
    public UITexture Photo;
    public UIToggle Toggle;

    private string _fbId;
    /// <summary>
    /// Static, so every row shares one popup reference, and the latest InitItems call sets it for
    /// all rows.
    /// </summary>
    public static UIPopupGiftFriend UiPopupGiftFriend;

    public void Init(UIPopupGiftFriend uiPopupGiftFriend, string fbId)
    {
        _fbId = fbId;
        
        var fbProcessor = new FBProcessor(fbId, delegate(string val) { Name.text = val; },
                                          delegate(Texture val) { Photo.mainTexture = val; });

        fbProcessor.GetFBInfo();

        InitItems(uiPopupGiftFriend);
    }

    public void InitItems(UIPopupGiftFriend uiPopupGiftFriend)
    {
        UiPopupGiftFriend = uiPopupGiftFriend;

        Toggle = GetComponent<UIToggle>();
        EventDelegate.Set(Toggle.onChange, OnToggleValueChange);
        NGUITools.AddWidgetCollider(gameObject);
    }

    public void OnToggleValueChange()
    {
        UiPopupGiftFriend.ProcessSelectedFriendList(_fbId, Toggle);
    }
}
