/*
 * Switches a gift panel between a send-gift button and a friend-gift button. Awake stores this
 * component in a static field that Instance returns, so Instance is null before Awake and points
 * to the most recently awakened copy. SendGiftBtnClick opens the gift-friend popup when Facebook
 * is logged in, or the connect popup otherwise.
 */
using UnityEngine;

public class UIFriendGift : MonoBehaviour
{
    private static UIFriendGift instance;
    public GameObject FriendGift;
    public GameObject SendGift;
    public UILabel Value;
    public GameObject PopupConnectFB;
    public GameObject PopupGiftFriend;

    private UIFriendGift() { }

    public static UIFriendGift Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void ShowFriendGiftBtn()
    {
        FriendGift.SetActive(true);
        SendGift.SetActive(false);
    }

    public void ShowSendGiftBtn()
    {
        SendGift.SetActive(true);
        FriendGift.SetActive(false);
    }

    public void SendGiftBtnClick()
    {
        if (FBManager.IsFBLogedIn)
        {
            PopupGiftFriend.SetActive(true);
        }
        else
        {
            PopupConnectFB.SetActive(true);
        }
    }

    public void Show()
    {
        // The comparison is strict, so when the current time equals ShareableTime the friend-gift
        // button still shows.
        bool isShareable = CDTimer.instance.GetCurrentTime() > PlayerDataStore.instance.ShareableTime;
        SendGift.SetActive(isShareable);
        FriendGift.SetActive(!isShareable);
        // The format adds thousands separators, e.g. 1234567 shows as "1,234,567".
        Value.text = PlayerDataStore.instance.ShareablePool.ToString("#,##0");
    }
}
