/*
 * Shows the player's id, name and photo. Awake takes the UIButton from the photo object if one is
 * there. With Facebook logged in, Show gets name and photo from FBProcessor callbacks and clears
 * the photo button's click handlers. Otherwise it shows the stored nickname, or a "Player#"
 * fallback. ChangeNickname only opens the nickname popup.
 */
using UnityEngine;

public class UIPlayerIdAndName : MonoBehaviour
{
    public UILabel PlayerId;
    public UILabel PlayerName;
    public UITexture PlayerPhoto;
    private UIButton btnChangeNickname;
    public GameObject UIPopupChangeNickname;
    // Use this for initialization
    void Awake()
    {
        btnChangeNickname = PlayerPhoto.gameObject.GetComponent<UIButton>();
    }

    public void Show()
    {
        PlayerId.text = PlayerDataStore.instance.PlayerId.ToString();
        if (FBManager.IsFBLogedIn)
        {
            var fbdata = new FBProcessor(
                PlayerDataStore.instance.facebookID,
                (_val) => {
                    PlayerName.text = _val;
                },
                (_val) => {
                    PlayerPhoto.mainTexture = _val;
                }
            );
            fbdata.GetFBInfo();
            // Clearing onClick lasts for this button, and the non-Facebook branch does not restore
            // it.
            if (btnChangeNickname != null)
                btnChangeNickname.onClick.Clear();
        }
        else
        {
            PlayerName.text = PlayerDataStore.instance.Nickname;
            // Example: PlayerId 42 with an empty nickname or the nickname "42" shows "Player#42".
            if (PlayerName.text == string.Empty || PlayerName.text == PlayerDataStore.instance.PlayerId.ToString())
            {
                PlayerName.text = "Player#" + PlayerDataStore.instance.PlayerId;
            }
        }
    }

    public void ChangeNickname()
    {
        UIPopupChangeNickname.SetActive(true);
    }
}
